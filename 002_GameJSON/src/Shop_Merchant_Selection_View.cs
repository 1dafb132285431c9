/*
 * Base for merchant views where taps toggle items in the shared slot array
 * Game.runtimeData.selectionGridView.selectedIds. OnIconTapped toggles the tapped merchant item
 * through _SelectItem and then always hands off to the subclass's _MultiSelected for redrawing;
 * subclasses also supply the icon list.
 */
using System.Collections.Generic;

public abstract class Shop_Merchant_Selection_View : Shop_Merchant_BasicGrid_View
{
	public override List<DataCardIcon> CreateDataCardList ()
	{
		return _CreateDataCardList ();
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab) 
	{
	}

	/// <summary>
	/// The click sound plays only when the toggle succeeded, but _MultiSelected is called for any
	/// icon type.
	/// </summary>
	public override void OnIconTapped (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		switch (data.type) {
		case DataCardIcon.Type.MERCHANT_ITEM:
			if (prefab.canSelect && _SelectItem(data.merchandiseIndex)) {
				AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
			}
			break;
		};

		_MultiSelected (data, prefab);
	}
		
	/// <summary>
	/// If index is present, its slot is cleared to -1, and when isShiftItems is set, later slots
	/// move down one ([4,7,9] minus 4 becomes [7,9,-1]). If index is absent, it fills the first
	/// slot holding 0 or less ([5,-1,-1] plus 8 gives [5,8,-1]). Returns false only when index is
	/// absent and no slot is free.
	/// </summary>
	bool _SelectItem (int index)
	{
		var nextEmptyIdx = -1;
		var shiftBegin = -1;

		for (var i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++) {
			if (shiftBegin == -1) {
				if (Game.runtimeData.selectionGridView.selectedIds [i] <= 0 && nextEmptyIdx == -1)
					nextEmptyIdx = i;
				if (Game.runtimeData.selectionGridView.selectedIds [i] == index) {
					Game.runtimeData.selectionGridView.selectedIds [i] = -1;
					Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
					shiftBegin = i;
					if (!Game.runtimeData.selectionGridView.isShiftItems){
						return true;
					}
				}
			} else if (Game.runtimeData.selectionGridView.isShiftItems) {
				Game.runtimeData.selectionGridView.selectedIds [shiftBegin] = Game.runtimeData.selectionGridView.selectedIds [i];
				Game.runtimeData.selectionGridView.selectedIds [i] = -1;
				Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
				shiftBegin++;
			}
		}

		if (shiftBegin != -1 && Game.runtimeData.selectionGridView.isShiftItems) {
			return true;
		}

		if (nextEmptyIdx >= 0) {
			Game.runtimeData.selectionGridView.selectedIds [nextEmptyIdx] = index;
			Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
			return true;
		}

		return false;
	}

	protected override List<SortingOptions.Option> _CreateSortingOptions ()
	{
		return new List<SortingOptions.Option>();
	}

	protected abstract void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab);
	protected abstract void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab);

	protected abstract List<DataCardIcon> _CreateDataCardList ();
}
