/*
 * Abstract base for shop screens that show card icons in a grid of five per row. Subclasses supply
 * the card list, the per-item init and tap handlers, and the storage for the scroll position.
 * Entering the view rebuilds the adapter from CreateDataCardList and creates a grid prefab that
 * writes scroll changes back through SetStoredPosition. A refresh rebuilds the adapter the same
 * way. Exiting flushes the grid and moves the title bars back under this view.
 */
using UnityEngine;

public abstract class Shop_Merchant_BasicGrid_View : GridView
{
    protected MenuTitleBarSize _titleSize;
    protected MenuTitleBarSize2Col _titleSize2;

    public abstract void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab);
    public abstract void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab);
    public abstract System.Collections.Generic.List<DataCardIcon> CreateDataCardList();
    public abstract float GetStoredPosition();
    public abstract void SetStoredPosition(float position);

    protected ListViewAdapter adapter = new ListViewAdapter();
    /// <summary>
    /// Unity Rect order is x, y, width, height: the grid area starts at (15, 210) and is 625 by
    /// 550.
    /// </summary>
    protected Rect _scrollAreaRect = new Rect(15, (210), 625, 550);

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        fgf = data;

    }

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();

        titleBar.DisableButton();
    }

    public override void WillEnter()
    {
        _RenewAdapter();

        // A new grid is created on every enter, and its scroll callback keeps the subclass's
        // stored position current so GetStoredPosition below can restore it.
        gridPrefab = GridPrefab.Create(transform, (float position) =>
        {
            SetStoredPosition(position);
        });

        gridPrefab.scrollAreaRect = _scrollAreaRect;

        gridPrefab.Setup(adapter, global::ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, 5, // item per row
            GetStoredPosition(),
            Game.runtimeData.inventoryCardsPool,
            false
        );

        base.WillEnter();
    }

    public override void OnItemTapped(object data, GridOption gridOption)
    {
        OnIconTapped((DataCardIcon)data, (GridViewDataCardIcon)(object)gridOption);
    }

    protected override void _RefreshList()
    {
        _RenewAdapter();
        // The grid gets the newly built adapter object, because _RenewAdapter replaces the adapter
        // rather than clearing it.
        gridPrefab.Refresh(adapter, true);
    }

    private void _RenewAdapter()
    {
        adapter = new ListViewAdapter();

        foreach (DataCardIcon dataCard in CreateDataCardList())
        {
            var dataCard_ = dataCard;
            // Registers OnItemInit as each card's init action so the subclass configures its icon.
            dataCard_.SetInitAction(OnItemInit);
            adapter.Add(dataCard_, string.Empty, -1);
        }
        //There is some issue with the savings of the 
        //the player preferences that does not immeadatly refresh
        PlayerPrefs.Save();
    }

    public override void OnExitDidFinish()
    {
        //dont forget to flush gride prfab
        if (gridPrefab != null)
        {
            gridPrefab.flushOut();
        }

        if (_titleSize != null)
            _titleSize.transform.parent = transform;
        if (_titleSize2 != null)
            _titleSize2.transform.parent = transform;

        base.OnExitDidFinish();
    }
}
