/*
 * Arena version of the inventory selection screen with sorting, selection and listing turned off.
 * It offers no sort types (null list, current type NONE) and builds no card list. Its single and
 * multi select handlers and its position saving are empty, and the filter is hidden. Like the grid
 * view, it turns ArenaManager.isEnabled on at scene entry and off after the exit finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using GameStat = TOSGameConfig.GameStat;

public class Arena_Inventory_Selection_View : Inventory_Selection_View {
    public Arena_Inventory_Selection_View(): base() { }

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

	public override bool ShouldEnterScene()
	{
		ArenaManager.GetInstance().isEnabled = true;
		return base.ShouldEnterScene();
	}
	
	public override void OnExitDidFinish()
	{
		// The flag is cleared before the base exit step, so the base already sees the arena as
		// disabled.
		ArenaManager.GetInstance().isEnabled = false;
		base.OnExitDidFinish();
	}
}
