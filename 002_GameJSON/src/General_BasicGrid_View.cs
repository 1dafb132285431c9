/*
 * Abstract base for grid screens of card icons, where subclasses supply the entries, the per-item
 * init and tap handlers, and where the scroll position is kept. WillEnter builds a fresh adapter
 * from CreateDataCardList, then creates a GridPrefab whose scroll callback writes back through
 * SetStoredPosition and sets it up at GetStoredPosition. _RefreshList rebuilds the adapter the
 * same way and hands it to the existing grid. On exit the grid is flushed and any title-bar size
 * widgets are reparented back under this view.
 */
using System.Collections.Generic;
using TOS;
using UnityEngine;
using Debug = UnityEngine.Debug;
using ResourcesManager;

public abstract class General_BasicGrid_View : GridView
{
    protected MenuTitleBarSize _titleSize;
    protected MenuTitleBarSize2Col _titleSize2;
    public abstract void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab);
    public abstract void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab);
    public abstract List<DataCardIcon> CreateDataCardList();
    protected Rect _scrollAreaRect = new Rect(15, 210, 625, 550);
    public abstract float GetStoredPosition();
    public abstract void SetStoredPosition(float position);
    protected ListViewAdapter adapter = new ListViewAdapter();
    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        // Keeps the setup data in fgf so subclasses can pass it on when they switch views.
        this.fgf = data;
    }
    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        titleBar.DisableButton();
    }

    public override void WillEnter()
    {
        _RenewAdapter();
        // The grid reports each scroll change here, so reopening the view can restore the position
        // from GetStoredPosition.
        gridPrefab = GridPrefab.Create(transform, (float position) =>
        {
            SetStoredPosition(position);
        });
        gridPrefab.scrollAreaRect = _scrollAreaRect;
        gridPrefab.Setup(adapter, PrefabLoader.ID.GridViewDataCardIcon_Prefab, 5, GetStoredPosition(), Game.runtimeData.inventoryCardsPool, false);
        base.WillEnter();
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
        // A new adapter every time, so entries from an earlier list are never carried into a
        // refresh.
        adapter = new ListViewAdapter();
        foreach (DataCardIcon data in CreateDataCardList())
        {
            var newData = data;
            // Registers the subclass's OnItemInit on each entry before it goes into the adapter.
            newData.SetInitAction(OnItemInit);
            adapter.Add(newData, string.Empty, -1);
        }
        // Flushes Unity's PlayerPrefs to disk after the list is rebuilt.
        PlayerPrefs.Save();
    }

    public override void OnExitDidFinish()
    {
        if (gridPrefab != null)
        {
            gridPrefab.flushOut();
        }
        if (_titleSize != null)
        {
            _titleSize.transform.parent = transform;
        }
        if (_titleSize2 != null)
        {
            _titleSize2.transform.parent = transform;
        }
        base.OnExitDidFinish();
    }
}
