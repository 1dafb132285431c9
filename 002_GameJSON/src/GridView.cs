using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the views that show a grid (GridPrefab) of items: the grid slides in and out with the view and is
/// given back (flushOut) when the view has left; a tap on an item comes to OnItemTapped; _RefreshList rebuilds
/// the grid (after sorting or filtering, _ShowFilter says whether the filter shows), _CreateSortingOptions gives
/// the sort menu. The view's data (viewData) is also reached as fgf, currentViewData and selectionViewData, as the
/// grid views name it (fgf and backViewIndex come from View).
/// </summary>
public abstract class GridView : View {

	public GridPrefab gridPrefab;

	public View.ViewData currentViewData {
		get { return viewData; }
		set { viewData = value; }
	}

	public View.ViewData selectionViewData {
		get { return viewData; }
		set { viewData = value; }
	}

	/// <summary>A tap on an item of the grid.</summary>
	public virtual void OnItemTapped(object data, GridOption gridOption) { }

	/// <summary>Builds the grid again from the current data.</summary>
	protected virtual void _RefreshList() {
		if (gridPrefab != null) {
			gridPrefab.Refresh(true);
		}
	}

	/// <summary>Whether the sort menu shows the filter too.</summary>
	protected virtual bool _ShowFilter() {
		return false;
	}

	/// <summary>The entries of the sort menu (none by default).</summary>
	protected virtual List<SortingOptions.Option> _CreateSortingOptions() {
		return new List<SortingOptions.Option>();
	}

	/// <summary>The grid the view made as it enters sends its taps here (as ListView's list does).</summary>
	public override void WillEnter() {
		if (gridPrefab != null) {
			gridPrefab.onItemTapped += this.OnItemTapped;
		}
		base.WillEnter();
	}

	public override float OnEnter() {
		float t = base.OnEnter();
		if (gridPrefab != null) {
			t = Mathf.Max(t, gridPrefab.OnEnter());
		}
		return t;
	}

	public override float OnExit() {
		float t = base.OnExit();
		if (gridPrefab != null) {
			t = Mathf.Max(t, gridPrefab.OnExit());
		}
		return t;
	}

	public override void OnExitDidFinish() {
		if (gridPrefab != null) {
			gridPrefab.flushOut();
			gridPrefab = null;
		}
		base.OnExitDidFinish();
	}
}
