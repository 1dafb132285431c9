/// <summary>
/// The multi-select form some views build with other names: maxNumberSelectable is the slot count.
/// canUnselectSelectedItems and orginalView (the view it was opened from) are kept as given;
/// nothing in the grid reads them.
/// </summary>
public partial class SelectionGridView
{
	public bool canUnselectSelectedItems = true;
	public object orginalView;

	public SelectionGridView(bool isMultiselect, int maxNumberSelectable, bool canUnselectSelectedItems, int[] selectedIds, object orginalView)
		: this(isMultiselect, maxNumberSelectable, false, selectedIds)
	{
		this.canUnselectSelectedItems = canUnselectSelectedItems;
		this.orginalView = orginalView;
	}
}
