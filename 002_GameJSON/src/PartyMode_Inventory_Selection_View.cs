/*
 * Fills every inventory selection hook with an empty behaviour: no sort types, NONE as the sort,
 * no card data, no filter, and a stored position of 0. Selection callbacks do nothing. Like the
 * party mode list views, it sets PartyModeManager.isEnabled on entry and clears it after exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyMode_Inventory_Selection_View : Inventory_Selection_View 
{
    public PartyMode_Inventory_Selection_View() 
    {
    }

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

    /// <summary>
    /// The flag is set before the base entry check runs.
    /// </summary>
    public override bool ShouldEnterScene() 
    {
        PartyModeManager.GetInstance().isEnabled = true;
        return base.ShouldEnterScene();
    }

    /// <summary>
    /// The flag is cleared before the base exit completion runs.
    /// </summary>
    public override void OnExitDidFinish()
    {
        PartyModeManager.GetInstance().isEnabled = false;
        base.OnExitDidFinish();
    }
}
