/*
 * A guild warfare variant of the inventory selection view that supplies no sort types, card data
 * or filter, keeps no stored scroll position and ignores selections.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildWarfare_Inventory_Selection_View : Inventory_Selection_View {
	protected override List<SortType> _GetAvailableSortType ()
	{
		return null;
	}
	protected override SortType _GetCurrentSortType ()
	{
		return SortType.NONE;
	}
	protected override void _SetAvailableSortType (SortType sortType)
	{
	}
	protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}
	protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}
	protected override List<DataCardIcon> _CreateDataCardList ()
	{
		return null;
	}
	public override float GetStoredPosition ()
	{
		return 0;
	}
	public override void SetStoredPosition (float position)
	{
	}
	protected override bool _ShowFilter ()
	{
		return false;
	}
	
	/// <summary>
	/// Keeps the guild warfare manager enabled while the view is shown: set on the entry check and
	/// cleared once the exit finishes.
	/// </summary>
	public override bool ShouldEnterScene ()
	{
		GuildWarfareManager.GetInstance ().isEnabled = true;
		return base.ShouldEnterScene ();
	}
	public override void OnExitDidFinish ()
	{
		GuildWarfareManager.GetInstance ().isEnabled = false;
		base.OnExitDidFinish ();
	}
}
