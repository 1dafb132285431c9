/*
 * Base for grid screens that show card icons built by a subclass and re-sorted through a title-bar
 * button. On entry the adapter is filled from CreateDataCardList, and each icon gets OnItemInit as
 * its init action. A five-column grid is then created that reads its scroll position from
 * GetStoredPosition and reports changes through SetStoredPosition. Confirming the sort prompt
 * rebuilds the adapter and refreshes the grid. On exit the grid is flushed and any title-size
 * widgets are moved back under this view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Photo_BaseGrid_View : GridView
{
	protected MenuTitleBarSize _titleSize;

	protected MenuTitleBarSize2Col _titleSize2;

	protected ListViewAdapter adapter = new ListViewAdapter();

	/// <summary>
	/// Scroll region passed to the grid. It is read only in WillEnter, so a subclass must change it
	/// before entry for the change to apply.
	/// </summary>
	protected Rect _scrollAreaRect = new Rect(15f, 210f, 625f, 550f);

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		SortingOptions.Setup(_CreateSortingOptions());
		titleBar.EnableButton();
		// The button opens the sort/filter prompt. Closing it through its callback rebuilds the
		// list, so any new sort or filter choice shows at once.
		titleBar.SetButtonAction(delegate
		{
			SortingOptions.Prompt(_ShowFilter(), delegate
			{
				_RefreshList();
			}, null, FilterObject.Type.RUNE_SIMPLIFY);
		});
	}

	public override void WillEnter()
	{
		_RenewAdapter();
		// The grid is created fresh on each entry, and its scroll callback writes every new
		// position through SetStoredPosition.
		gridPrefab = GridPrefab.Create(base.transform, delegate(float position)
		{
			SetStoredPosition(position);
		});
		gridPrefab.scrollAreaRect = _scrollAreaRect;
		gridPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, 5, 
			GetStoredPosition(), Game.runtimeData.inventoryCardsPool);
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

	/// <summary>
	/// The whole adapter is rebuilt rather than patched, so the refresh always reflects the current
	/// sort and filter.
	/// </summary>
	protected override void _RefreshList()
	{
		_RenewAdapter();
		gridPrefab.Refresh(adapter, true);
	}

	/// <summary>
	/// A new adapter is made on each call, so old icons never carry over. Icons appear in the order
	/// CreateDataCardList returns them.
	/// </summary>
	private void _RenewAdapter()
	{
		adapter = new ListViewAdapter();
		using (List<DataCardIcon>.Enumerator enumerator = CreateDataCardList().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DataCardIcon c = enumerator.Current;
				c.SetInitAction(new Action<DataCardIcon, GridViewDataCardIcon>(OnItemInit));
				adapter.Add(c, string.Empty, -1);
			}
		}
	}

	public override void OnExitDidFinish()
	{
		if (gridPrefab != null)
		{
			gridPrefab.flushOut();
		}
		// Title-size widgets may be parented elsewhere, such as the title bar. Reparenting them
		// here keeps them under this view after exit.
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

	public abstract void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab);

	public abstract void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab);

	public abstract List<DataCardIcon> CreateDataCardList();

	public abstract float GetStoredPosition();

	public abstract void SetStoredPosition(float position);
}
