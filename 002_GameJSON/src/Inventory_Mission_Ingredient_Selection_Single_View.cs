/*
 * Builds a single-choice ingredient picker for submitting experience in a guild mission.
 * Ingredients are sorted and grouped into titled sections by ingredient type. Each one is enabled
 * only if it is in stock and its merge experience meets the mission's required amount. Picking an
 * ingredient writes its id and an ingredient flag into Game.runtimeData, a REMOVE entry clears
 * them, and both then return to the guild mission view. Back returns without changing the choice,
 * and the top button switches to the card-based picker for the same mission.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TOS;

public class Inventory_Mission_Ingredient_Selection_Single_View : Inventory_Ingredient_Selection_View {

    // Prevent Scrollview from reloading
    static float _storedPosition = 0;
    public override void SetStoredPosition(float i) {
        _storedPosition = i;
    }
    public override float GetStoredPosition() {
        return _storedPosition;
    }
	protected override bool _ShowFilter () {
		return false;
	}
	public override void SetupTitleBar() {
		base.SetupTitleBar();
		titleBar.haveButton = false;
	}
    public override void Setup(View.ViewData data = null) {
        base.Setup(data);
		_titleName = Locale.t("LABEL_32");
        // Replaces the shared selection state with a fresh single-select instance (max 0, empty
        // arrays), dropping whatever an earlier view had selected.
        Game.runtimeData.selectionGridView = new SelectionGridView(false);
	}

	public override void WillEnter () {
		base.WillEnter ();
        // Places the titled grid 40 units below the plain grid's current position, reusing its x
        // and z.
        this.gridPrefabWithTitle.transform.localPosition = new Vector3(this.gridPrefab.transform.localPosition.x, this.gridPrefab.transform.localPosition.y - 40, this.gridPrefab.transform.localPosition.z);

	}

    protected override List<GridPrefabWithTitle_Title> _CreateGridPrefabWithTitleList() {
        List<GridPrefabWithTitle_Title> titleList = new List<GridPrefabWithTitle_Title>();

        // Sorting ingredient inventory in game
        Game.SortIngreditentInventory();

        Monster.IngredientType ingredienceType = Monster.IngredientType.NONE;
        GridPrefabWithTitle_Title gridPrefab = null;

        foreach (var ingredient in Game.GetFilteredIngredientInventory()) {
            // 判定如果沒碰過這個ingredient Type 就 init 新 Section
            if (ingredienceType != ingredient.IngredientType || gridPrefab == null) {
                gridPrefab = ResourcesManager.PrefabLoader.Load<GridPrefabWithTitle_Title>(ResourcesManager.PrefabLoader.ID.GridPrefabWithTitle_Title);
                gridPrefab.DataCardIcons = new List<DataCardIcon>();
                ingredienceType = ingredient.IngredientType;
                gridPrefab.Title = Common.IngredientType2Name(ingredienceType);
                titleList.Add(gridPrefab);
                // Each section goes both into the returned list and into the adapter.
                this.adapter.Add(gridPrefab);
            }
            gridPrefab.DataCardIcons.Add(new DataCardIcon(ingredient));
        }

        return titleList;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab) {
        // Has quantity, merge exp greater than require exp, ingredient quantity greater than selected quantity
        // Can select
		if (data.ingredient.Quantity > 0 && data.ingredient.CreateFakeCard().mergeExp >= Game.runtimeData.guildMissionSubmitExpCardRequireExp && 
			data.ingredient.Quantity > prefab.addOn.IngredientSelectedQuantity) {

			base.OnItemInit (data, prefab);
            prefab.enable = true;
            prefab.canSelect = true;
            prefab.addOn.midText_TC.gameObject.SetActive(false);
            prefab.Dim(false);
            if (data.type == DataCardIcon.Type.INGREDIENT) {
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.MERGE_EXP);
            }
        

        // Cannot select
        } else {
            base.OnItemInit (data, prefab);
            prefab.enable = true;
            prefab.canSelect = false;
            prefab.addOn.midText_TC.gameObject.SetActive(false);
            prefab.Dim(true);
            if (data.type == DataCardIcon.Type.INGREDIENT) {
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.MERGE_EXP);
            }
        }
    }

    protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
        // Not Used
    }

    protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
        // Dimmed ingredients are ignored here, so tapping them leaves the mission choice
        // untouched.
        if (!prefab.canSelect) {
            return;
        }

        switch (data.type) {
        case DataCardIcon.Type.INGREDIENT:
            Game.runtimeData.isGuildMissionSubmitExpCardIngredient = true;
            Game.runtimeData.guildMissionSubmitExpCardSelectedCardId = data.ingredient.MonsterId;
            break;
        case DataCardIcon.Type.REMOVE:
            // Clearing uses -1 as the no-card id and resets the ingredient flag.
            Game.runtimeData.guildMissionSubmitExpCardSelectedCardId = -1;
            Game.runtimeData.isGuildMissionSubmitExpCardIngredient = false;
            break;
        }
        // Any other type leaves runtime data as it was but still returns to the mission view.
        ViewController.SwitchView (ViewIndex.GUILD_MISSION);
    }

    public override void BackPressed () {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView (ViewIndex.GUILD_MISSION);
    }

	/// <summary>
	/// Switches to the card picker; that view's top button leads back to the ingredient picker.
	/// </summary>
	protected override void TopButtonOnTapAction () {
		AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);

		View.ViewData viewData = new View.ViewData();
		ViewController.SwitchView (ViewIndex.GUILD_MISSION_SELECTCARD, null, null);
	}
}
