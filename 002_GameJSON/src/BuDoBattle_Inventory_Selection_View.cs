using System.Collections.Generic;

/// <summary>
/// Base of the tournament's card pickers: no cards, sort or filter of its own (each picker
/// supplies its list, sort types and selection).
/// </summary>
public class BuDoBattle_Inventory_Selection_View : Inventory_Selection_View
{
	protected override List<SortType> _GetAvailableSortType()
	{
		return null;
	}

	protected override SortType _GetCurrentSortType()
	{
		return SortType.NONE;
	}

	protected override void _SetAvailableSortType(SortType sortType)
	{
	}

	protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	protected override List<DataCardIcon> _CreateDataCardList()
	{
		return null;
	}

	public override float GetStoredPosition()
	{
		return 0;
	}

	public override void SetStoredPosition(float position)
	{
	}

	protected override bool _ShowFilter()
	{
		return false;
	}
}
