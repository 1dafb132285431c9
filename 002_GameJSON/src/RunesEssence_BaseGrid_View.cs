/*
 * Serves as a base for scrollable five-column grids of card icons, whose subclasses supply the
 * icon list, the per-item setup, the tap handling and the stored scroll position. On WillEnter it
 * builds an adapter from the subclass list and creates the grid, restoring the stored scroll
 * position and saving it back on each scroll. The title button opens a sorting prompt whose result
 * rebuilds the adapter and refreshes the grid. On exit the grid is flushed and any title size bars
 * are moved under this view.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

#pragma warning disable 109

public abstract class RunesEssence_BaseGrid_View : GridView
{
    protected ListViewAdapter adapter = new ListViewAdapter();

    protected MenuTitleBarSize _titleSize;
    protected MenuTitleBarSize2Col _titleSize2;

    /// <summary>
    /// Default scroll area, which subclasses may change before WillEnter uses it.
    /// </summary>
    protected Rect _scrollAreaRect = new Rect(15, 210, 625, 550);

    public abstract void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab);
    public abstract void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab);
    public abstract List<DataCardIcon> CreateDataCardList();
    public abstract float GetStoredPosition();
    public abstract void SetStoredPosition(float position);

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();


        titleBar.EnableButton();
        titleBar.SetButtonAction(() =>
        {
            // Confirming the prompt calls _RefreshList, so the list is built again with the new
            // sort.
            SortingOptions.Prompt(_ShowFilter(), _RefreshList, null, FilterObject.Type.RUNE_SIMPLIFY);
        });
    }

    public override void WillEnter()
    {
        _RenewAdapter();
        gridPrefab = GridPrefab.Create(this.transform, (float position) =>
        {
            // Each scroll reports its position to the subclass, which keeps it for the next entry.
            this.SetStoredPosition(position);
        });

        gridPrefab.scrollAreaRect = _scrollAreaRect;
        gridPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, 5, this.GetStoredPosition(), Game.runtimeData.inventoryCardsPool, false);

        base.WillEnter();
    }

    public override float OnEnter()
    {
        return base.OnEnter();
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
    }

    public override float OnExit()
    {
        return base.OnExit();
    }

    public override void OnItemTapped(object data, GridOption gridOption)
    {
        OnIconTapped((DataCardIcon)data, (GridViewDataCardIcon)gridOption);
    }

    protected override void _RefreshList()
    {
        _RenewAdapter();
        gridPrefab.Refresh(adapter, true);
    }

    private void _RenewAdapter()
    {
        // A new adapter is built each time, and every icon gets OnItemInit so the subclass can
        // style it as the grid draws it.
        adapter = new ListViewAdapter();

        foreach (DataCardIcon data in CreateDataCardList())
        {
            DataCardIcon dataCopy = data;
            dataCopy.SetInitAction(OnItemInit);
            adapter.Add(dataCopy, string.Empty, -1);
        }
    }

    public override void OnExitDidFinish()
    {
        // The grid is flushed and the title size bars are moved under this view's transform before
        // the base teardown runs.
        if (gridPrefab != null)
            gridPrefab.flushOut();

        if (_titleSize != null)
            _titleSize.transform.parent = this.transform;

        if (_titleSize2 != null)
            _titleSize2.transform.parent = this.transform;
        base.OnExitDidFinish();
    }
}
