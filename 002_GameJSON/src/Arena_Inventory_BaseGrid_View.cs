/*
 * Arena version of the inventory grid with the grid behavior turned off. Taps, icon setup and
 * position saving do nothing, no card list is built (null is returned), the saved position is
 * always 0 and the filter is hidden. The only real work is turning ArenaManager.isEnabled on
 * before the base decides on scene entry, and off once the exit has finished.
 */
using UnityEngine;
using System.Collections.Generic;
using GameStat = TOSGameConfig.GameStat;

/// <summary>
/// Item selection page
/// 
/// </summary>
public class Arena_Inventory_BaseGrid_View : Inventory_BaseGrid_View
{
    public Arena_Inventory_BaseGrid_View() : base() { }

    public override void OnItemTapped(object data, GridOption gridOption)
    {
    }

    protected override void _RefreshList()
    {
    }

    protected override bool _ShowFilter()
    {
        return false;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    // 由於設計變更這個 function 不做任何動作 
    public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab) { }

    public override List<DataCardIcon> CreateDataCardList()
    {
        return null;
    }
    
    public override float GetStoredPosition()
    {
        return 0.0f;
    }

    public override void SetStoredPosition(float position)
    {
    }

    public override bool ShouldEnterScene()
    {
        // The flag is set before the base call, so it is already on whether or not the base allows
        // entry.
        ArenaManager.GetInstance().isEnabled = true;
        return base.ShouldEnterScene();
    }

    public override void OnExitDidFinish()
    {
        ArenaManager.GetInstance().isEnabled = false;
        base.OnExitDidFinish();
    }
}
