/*
 * Base for ingredient pickers, whose subclasses supply the titled sections and react to single and
 * multi selection. In single-select mode a tap goes straight to _SingleSelected; in multi-select
 * mode each ingredient icon gets buttons that add or remove one unit. Selections live in the
 * shared selectionGridView as parallel arrays, selectedIds and selectedIngredients, indexed by
 * slot, and each icon's addOn.ingredientIndices lists the slots it holds, so the three must change
 * together.
 */
using System;
using System.Collections.Generic;

public abstract class Inventory_Ingredient_Selection_View : Inventory_Ingredient_BaseGrid_View
{
	#region abstract
	protected abstract void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab);
	protected abstract void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab);

	protected abstract List<GridPrefabWithTitle_Title> _CreateGridPrefabWithTitleList();
	#endregion

	#region implemented methods

	public override List<GridPrefabWithTitle_Title> CreateGridPrefabWithTitleList ()
	{
		return _CreateGridPrefabWithTitleList();
	}

	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		prefab.enable = true;
		prefab.canSelect = true;
		if(Game.runtimeData.selectionGridView.isMultiSelect && data.type == DataCardIcon.Type.INGREDIENT)
		{
			// The four callbacks, in order: the first adds one unit only if this icon has none
			// selected yet, the second does nothing, the third adds one while there is room, stock
			// remains and isSelectedAll is off, and the fourth removes one. With a quantity of 3
			// and 3 already selected, neither add callback acts.
			prefab.SetUpIngredientSelectionButtons(
				()=>{
					if(!Game.runtimeData.selectionGridView.IsFull() 
					   && prefab.addOn.IngredientSelectedQuantity < data.ingredient.Quantity
					   && prefab.addOn.IngredientSelectedQuantity == 0)
					{
						_SelectIngredient(data, prefab);	
						_MultiSelected(data, prefab);
					}
				},
				()=>{
				
				},
				()=>{
					if(!Game.runtimeData.selectionGridView.IsFull() 
					   && prefab.addOn.IngredientSelectedQuantity < data.ingredient.Quantity
					   && !Game.runtimeData.selectionGridView.isSelectedAll)
					{
						_SelectIngredient(data, prefab);	
						_MultiSelected(data, prefab);
					}
				},
				()=>{
					if(prefab.addOn.IngredientSelectedQuantity > 0)
					{
						_DeSelectIngredient(data, prefab);	
						_MultiSelected(data, prefab);
					}
					
				});
		}
	}

	public override void OnIconTapped (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		if(!Game.runtimeData.selectionGridView.isMultiSelect)
		{
			AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
			_SingleSelected(data, prefab);
		}
		else// multi select
		{
			switch(data.type)
			{
			case DataCardIcon.Type.INGREDIENT:
				if(prefab.canSelect)
				{
					prefab.OnIngredienSelected();
					AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
				}
				break;
			}


			// _MultiSelected runs after every tap in multi-select mode, whatever the icon type.
			_MultiSelected(data, prefab);
		}
	}
	#endregion

	protected override bool TopButtonBarLeftStatus {
		get {
			return false; 
		}
	}

	protected override bool TopButtonBarRightStatus {
		get {
			return true;
		}
	}

	#region private
	/// <summary>
	/// Clears the first slot holding this ingredient, matched both by id and by reference. Without
	/// isShiftItems it stops there. With it, each later slot moves down one and any icon holding
	/// the old index is given the new one, so ids [7, 8, 9] with slot 0 removed become [8, 9, -1].
	/// </summary>
	private void _DeSelectIngredient(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		int harvestedIndexAt = -1;
		for(int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
		{
			if(harvestedIndexAt == -1)
			{
				if(Game.runtimeData.selectionGridView.selectedIds[i] ==  data.ingredient.MonsterId 
				   && Game.runtimeData.selectionGridView.selectedIngredients[i] ==  data.ingredient)
				{
					Game.runtimeData.selectionGridView.selectedIds[i] = -1;
					Game.runtimeData.selectionGridView.selectedIngredients[i] = null;
					prefab.addOn.ingredientIndices.Remove(i);
					// Assigning selectedIds to itself has an effect only if it is a property whose
					// setter does work.
					Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
					harvestedIndexAt = i;
					if(!Game.runtimeData.selectionGridView.isShiftItems)
						return;
				}
			}
			else if(Game.runtimeData.selectionGridView.isShiftItems)
			{
				Game.runtimeData.selectionGridView.selectedIds[harvestedIndexAt] = Game.runtimeData.selectionGridView.selectedIds[i];
				Game.runtimeData.selectionGridView.selectedIngredients[harvestedIndexAt] = Game.runtimeData.selectionGridView.selectedIngredients[i];
				var options = gridPrefabWithTitle.GetAvailableItems();
				foreach(var item in options)
				{
					GridViewDataCardIcon opt = item.Value as GridViewDataCardIcon;
					if(opt.addOn.ingredientIndices.Contains(i))
					{
						opt.addOn.ingredientIndices.Remove(i);
						opt.addOn.ingredientIndices.Add(harvestedIndexAt);
						Game.runtimeData.selectionGridView.selectedIngredients[i] = null;
						Game.runtimeData.selectionGridView.selectedIngredients[harvestedIndexAt] = opt.ingredient;
					}
				}
				Game.runtimeData.selectionGridView.selectedIds[i] = -1;
				Game.runtimeData.selectionGridView.selectedIngredients[i] = null;
				Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
				harvestedIndexAt ++;
			}
		}

		if(harvestedIndexAt != -1 && Game.runtimeData.selectionGridView.isShiftItems)
			return;
	}
	
	/// <summary>
	/// Takes the first slot whose id is 0 or less as free: ids [5, -1, 0] put the ingredient in
	/// slot 1. When no slot is free, nothing changes.
	/// </summary>
	private void _SelectIngredient(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		int harvestedIndexAt = -1;
		int lastHarvestedIndexAt = -1;

		for(int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
		{
			if(lastHarvestedIndexAt == -1 
			          && Game.runtimeData.selectionGridView.selectedIds[i] <= 0
			          && harvestedIndexAt == -1)
			{
				harvestedIndexAt = i;	
			}
		}

		if(lastHarvestedIndexAt != -1 && Game.runtimeData.selectionGridView.isShiftItems)
			return;
		
		if(harvestedIndexAt >= 0)
		{
			// The id, the ingredient and the icon's index list are written together to keep the
			// parallel arrays in step.
			Game.runtimeData.selectionGridView.selectedIds[harvestedIndexAt] = data.ingredient.MonsterId;
			Game.runtimeData.selectionGridView.selectedIngredients[harvestedIndexAt] = data.ingredient;
			prefab.addOn.ingredientIndices.Add(harvestedIndexAt);
			Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
			return;
		}

	}
	#endregion
}
