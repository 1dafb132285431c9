using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the card grids (inventory, selections, gallery): builds a five-column grid of card icons from
/// CreateDataCardList (each item initialised by OnItemInit, taps to OnIconTapped), opens it where it was last
/// left (GetStoredPosition / SetStoredPosition, by default kept per view class), and puts the sort button on the
/// title bar (the sort menu from _CreateSortingOptions, the filter when _ShowFilter).
/// </summary>
public abstract class Inventory_BaseGrid_View : GridView {

	public const int ITEM_IN_ROW = 5;

	static readonly Dictionary<Type, float> _storedPositions = new Dictionary<Type, float>();

	protected MenuTitleBarSize _titleSize;
	protected MenuTitleBarSize2Col _titleSize2;

	protected ListViewAdapter adapter = new ListViewAdapter();
	protected Rect _scrollAreaRect = new Rect(15f, 210f, 625f, 550f);
	protected bool _multipleSelect;

	/// <summary>The two-button switch bar some card grids put over the grid (in multiButtonTopMenuBarContainer_T).</summary>
	public Transform multiButtonTopMenuBarContainer_T;
	protected Inventory_SwitchButton multiButtonTopMenuBar;

	protected Inventory_BaseGrid_View() : base() { }

	public abstract void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab);

	public abstract void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab);

	public abstract List<DataCardIcon> CreateDataCardList();

	/// <summary>Where the grid was left (by default remembered for each view class while the game runs).</summary>
	public virtual float GetStoredPosition() {
		float p;
		return _storedPositions.TryGetValue(GetType(), out p) ? p : 0f;
	}

	public virtual void SetStoredPosition(float position) {
		_storedPositions[GetType()] = position;
	}

	public override void SetupTitleBar() {
		base.SetupTitleBar();
		if (titleBar == null) {
			return;
		}
		SortingOptions.Setup(_CreateSortingOptions());
		titleBar.EnableButton();
		titleBar.SetButtonAction(() => {
			SortingOptions.Prompt(_ShowFilter(), () => {
				_RefreshList();
			});
		});
	}

	public override void WillEnter() {
		_RenewAdapter();
		gridPrefab = GridPrefab.Create(transform, position => {
			SetStoredPosition(position);
		});
		gridPrefab.scrollAreaRect = _scrollAreaRect;
		gridPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, ITEM_IN_ROW,
		                 GetStoredPosition(), Game.runtimeData.inventoryCardsPool, _multipleSelect);
		base.WillEnter();
	}

	public override void OnItemTapped(object data, GridOption gridOption) {
		OnIconTapped((DataCardIcon)data, (GridViewDataCardIcon)gridOption);
	}

	protected override void _RefreshList() {
		_RenewAdapter();
		if (gridPrefab != null) {
			gridPrefab.Refresh(adapter, false);
		}
	}

	protected void _RenewAdapter() {
		adapter = new ListViewAdapter();
		List<DataCardIcon> list = CreateDataCardList();
		if (list == null) {
			return;
		}
		foreach (DataCardIcon item in list) {
			item.SetInitAction(OnItemInit);
			adapter.Add(item);
		}
	}

	public override void OnExitDidFinish() {
		if (_titleSize != null) {
			_titleSize.transform.parent = transform;
		}
		if (_titleSize2 != null) {
			_titleSize2.transform.parent = transform;
		}
		base.OnExitDidFinish();
	}
}
