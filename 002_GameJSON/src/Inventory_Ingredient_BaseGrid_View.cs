using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the ingredient grids: the cards in titled sections (CreateGridPrefabWithTitleList: one
/// GridPrefabWithTitle_Title per section, GapBetweenRow between sections), each icon initialised by OnItemInit
/// and its taps sent to OnIconTapped; a two-button bar at the top (which of the two is on:
/// TopButtonBarLeftStatus / TopButtonBarRightStatus; a tap runs TopButtonOnTapAction); the grid reopens where it
/// was left (GetStoredPosition / SetStoredPosition, by default per view class).
/// </summary>
public abstract class Inventory_Ingredient_BaseGrid_View : GridView {

	static readonly Dictionary<Type, float> _storedPositions = new Dictionary<Type, float>();

	protected MenuTitleBarSize _titleSize;
	protected MenuTitleBarSize2Col _titleSize2;

	protected ListViewAdapter adapter = new ListViewAdapter();
	protected Rect _scrollAreaRect = new Rect(15f, 210f, 625f, 550f);
	protected float GapBetweenRow = 0f;

	/// <summary>The two-button switch bar over the grid (in multiButtonTopMenuBarContainer_T).</summary>
	public Transform multiButtonTopMenuBarContainer_T;
	protected Inventory_SwitchButton multiButtonTopMenuBar;

	/// <summary>The grid, as the titled grid it is here.</summary>
	protected GridPrefabWithMovingTitle gridPrefabWithTitle {
		get { return gridPrefab as GridPrefabWithMovingTitle; }
	}

	public abstract void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab);

	public abstract void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab);

	public abstract List<GridPrefabWithTitle_Title> CreateGridPrefabWithTitleList();

	protected abstract bool TopButtonBarLeftStatus { get; }

	protected abstract bool TopButtonBarRightStatus { get; }

	/// <summary>A tap on the top button bar.</summary>
	protected virtual void TopButtonOnTapAction() { }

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
		GridPrefabWithMovingTitle grid = GridPrefabWithMovingTitle.Create(transform, position => {
			SetStoredPosition(position);
		});
		gridPrefab = grid;
		grid.scrollAreaRect = _scrollAreaRect;
		grid.Setup(adapter, ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, LayoutGrid.COLUMN,
		           GetStoredPosition(), GapBetweenRow, Game.runtimeData.inventoryCardsPool);
		if (multiButtonTopMenuBar == null && multiButtonTopMenuBarContainer_T != null) {
			multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Inventory_SwitchButton>(ResourcesManager.PrefabLoader.ID.Inventory_SwitchButton_Prefab, multiButtonTopMenuBarContainer_T);
		}
		if (multiButtonTopMenuBar != null) {
			multiButtonTopMenuBar.Setup(TopButtonOnTapAction, new bool[] { TopButtonBarLeftStatus, TopButtonBarRightStatus }, false);
		}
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
		List<GridPrefabWithTitle_Title> sections = CreateGridPrefabWithTitleList() ?? new List<GridPrefabWithTitle_Title>();
		// Some lists add their sections to the adapter themselves while they build them.
		bool filled = adapter.Count > 0;
		foreach (GridPrefabWithTitle_Title section in sections) {
			if (section == null) {
				continue;
			}
			foreach (DataCardIcon icon in section.DataCardIcons) {
				icon.SetInitAction(OnItemInit);
			}
			if (!filled) {
				adapter.Add(section);
			}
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
