/*
 * Base for rune inventory grid screens. Subclasses supply the cards, the per-item setup, the tap
 * handling and where the scroll position is kept. WillEnter builds an adapter from
 * CreateDataCardList and creates a five-per-row GridPrefab in _scrollAreaRect that opens at the
 * stored scroll position. The grid reports later scrolling back through SetStoredPosition. The
 * title bar button opens the sorting prompt, and its callback rebuilds the list. When exit
 * finishes, the grid is flushed and the title widgets are put back under the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class Runes_BaseGrid_View : GridView
{
    protected MenuTitleBarSize _titleSize;
    protected MenuTitleBarSize2Col _titleSize2;

    protected ListViewAdapter adapter = new ListViewAdapter();
    /// <summary>
    /// Default grid area; a subclass may replace it in Setup, since it is read only in WillEnter.
    /// </summary>
    protected Rect _scrollAreaRect = new Rect(
        15f,
        210f,
        625f,
        550f
    );

    public abstract void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab);

    public abstract void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab);

    public abstract List<DataCardIcon> CreateDataCardList();

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        SortingOptions.Setup(_CreateSortingOptions());
        titleBar.EnableButton();
        titleBar.SetButtonAction(() =>
            {
                // The subclass's _ShowFilter decides whether the prompt shows a filter; the
                // callback rebuilds the adapter and refreshes the grid.
                SortingOptions.Prompt(
                    _ShowFilter(),
                    () =>
                    {
                        _RefreshList();
                    },null,FilterObject.Type.RUNE_SIMPLIFY
                );
            }
        );
    }

    public override void WillEnter()
    {
        // The adapter must exist before the grid is set up with it.
        _RenewAdapter();

        gridPrefab = GridPrefab.Create(
            transform,
            position => {
                SetStoredPosition(position);
            }
        );

        // The area is set before Setup, which lays the grid out.
        gridPrefab.scrollAreaRect = _scrollAreaRect;

        gridPrefab.Setup(
            adapter,
            ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab,
            itemInRow: 5,
            defaultScrollPos: GetStoredPosition(),
            flushInPool: Game.runtimeData.inventoryCardsPool,
            multipleSelect: false
        );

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
        // The grid's generic item and option are cast back to the card types used by subclasses.
        OnIconTapped((DataCardIcon)data, (GridViewDataCardIcon)gridOption);
    }

    protected override void _RefreshList()
    {
        // A new adapter is built from a fresh card list on every refresh.
        _RenewAdapter();
        gridPrefab.Refresh(adapter,true);
    }

    private void _RenewAdapter()
    {
        adapter = new ListViewAdapter();
        List<DataCardIcon> list = CreateDataCardList();

        foreach (DataCardIcon item in list)
        {
            var temp = item;
            // Each card gets OnItemInit as its init action, so the subclass styles the icon when
            // the grid sets it up.
            temp.SetInitAction(OnItemInit);
            adapter.Add(temp);
        }
    }

    public abstract float GetStoredPosition();

    public abstract void SetStoredPosition(float position);

    public override void OnExitDidFinish()
    {
        // The check covers an exit before WillEnter ever created the grid.
        if (gridPrefab != null)
        {
            gridPrefab.flushOut();
        }
        if (_titleSize != null)
        {
            // The title widgets are moved from the title bar back under this view.
            _titleSize.transform.parent = transform;
        }
        if (_titleSize2 != null)
        {
            _titleSize2.transform.parent = transform;
        }

        base.OnExitDidFinish();
    }
}
