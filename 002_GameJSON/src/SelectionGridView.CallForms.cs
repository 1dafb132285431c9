/// <summary>
/// The multi-select form the co-op team view builds with other names: maxNumberSelectable is the slot count; a
/// selected item is unselected by a tap in the grid only when canUnselectSelectedItems. Nothing settles orginalView
/// (the view it was opened from; its caller passes null).
/// </summary>
public partial class SelectionGridView
{
	public bool canUnselectSelectedItems = true;

	public SelectionGridView(bool isMultiselect, int maxNumberSelectable, bool canUnselectSelectedItems, int[] selectedIds, object orginalView)
		: this(isMultiselect, maxNumberSelectable, false, selectedIds)
	{
		this.canUnselectSelectedItems = canUnselectSelectedItems;
	}
}
