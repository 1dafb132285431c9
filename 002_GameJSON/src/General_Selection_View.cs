/*
 * A grid view whose subclasses supply the card list and handle taps, while this class toggles
 * merchant item ids in the shared selectedIds array in Game.runtimeData.selectionGridView. A tap
 * on a selectable merchant item adds or removes its id and plays a click sound on a change.
 * Sorting options are empty.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------------------
public abstract class General_Selection_View : General_BasicGrid_View
{
	//----------------------------------------------
	protected abstract void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab);
	protected abstract void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab);
	protected abstract List<DataCardIcon> _CreateDataCardList();

	// --------------------------------
	public override List<DataCardIcon> CreateDataCardList()
	{
		return _CreateDataCardList();
	}

	// --------------------------------
	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	// --------------------------------
	public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		switch(data.type)
		{
			case DataCardIcon.Type.MERCHANT_ITEM:
                // The sound plays only when _SelectItem reports that an id was removed or stored.
                if(prefab.canSelect && _SelectItem(data.setupIndex))
                {
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                }
				break;
			default:
			break;
		}
		// Runs for every tap, whatever the card type and whether or not the selection changed.
		_MultiSelected(data, prefab);
	}

	//------------
	private bool _SelectItem(int index)
	{
		// Before any match, emptySlot records the first slot holding 0 or less. A matching id is
		// cleared to -1. Without isShiftItems the method returns at once; with isShiftItems, later
		// ids slide down to close the gap.
		int	emptySlot = -1;
		int foundCount = -1;
		for(int n = 0; n < Game.runtimeData.selectionGridView.selectedIds.Length; n++)
		{
			if(foundCount == -1)
			{
				if(Game.runtimeData.selectionGridView.selectedIds[n] <= 0 && emptySlot == -1)
				{
					emptySlot = n;
				}
				if(Game.runtimeData.selectionGridView.selectedIds[n] == index)
				{
					Game.runtimeData.selectionGridView.selectedIds[n] = -1;
                    Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
					foundCount = n;
					if(!Game.runtimeData.selectionGridView.isShiftItems)
					{
						return true;
					}
				}
			}
			else
			{
				// For example, with isShiftItems on, removing 5 from {5,7,9} gives {7,9,-1}, and
				// foundCount ends at 2.
				if(Game.runtimeData.selectionGridView.isShiftItems)
				{
					Game.runtimeData.selectionGridView.selectedIds[foundCount] = Game.runtimeData.selectionGridView.selectedIds[n];
					Game.runtimeData.selectionGridView.selectedIds[n] = -1;
					Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
					foundCount++;
				}
			}
		}
		if(foundCount != -1)
		{
			if(Game.runtimeData.selectionGridView.isShiftItems)
			{
				return true;
			}
		}
		// Reached only when the id was not found: it goes into the first free slot, or the method
		// returns false when no slot is free.
		if(emptySlot >= 0)
		{
			Game.runtimeData.selectionGridView.selectedIds[emptySlot] = index;
            Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
			return true;
		}
		return false;
	}

	// --------------------------------
	protected override List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> options = new List<SortingOptions.Option>();
		return options;
	}
}
