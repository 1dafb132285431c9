/*
 * Single-choice card picker for a guild mission's experience submission. It lists a REMOVE entry
 * followed by the inventory sorted against the required experience, and shows every card as
 * selectable with its merge experience. On a pick it stores the card id, or -1 for remove, in
 * Game.runtimeData and returns to the guild mission view. No sort types are offered, _ShowFilter
 * returns false, and outside tutorial mode a switch button leads to the ingredient picker.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory_Mission_Selection_Single_View : Inventory_Selection_View {

    // Prevent Scrollview from reloading
    static float _storedPosition = 0;
    public override void SetStoredPosition(float i) {
        _storedPosition = i;
    }
    public override float GetStoredPosition() {
        return _storedPosition;
    }
    /// <summary>
    /// An empty list and SortType.NONE offer no sort choices, and they give the base class's
    /// sort-based bottom text no match, so the merge-experience text set in OnItemInit is the only
    /// one.
    /// </summary>
    protected override List<SortType> _GetAvailableSortType () {
        return new List<SortType>();
    }
    protected override SortType _GetCurrentSortType() {
        return SortType.NONE;
    }
    protected override void _SetAvailableSortType(SortType sortType) {
    }
	protected override bool _ShowFilter () {
		return false;
	}
    public override void SetupTitleBar() {
        base.SetupTitleBar();
        titleBar.haveButton = false;
    }

    public void TopButtonOnTapAction () {
        AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);

        View.ViewData viewData = new View.ViewData();
        ViewController.SwitchView(ViewIndex.GUILD_MISSION_INGREDIENT_SELECTCARD, viewData);
    }

    public override void Setup(View.ViewData data = null) {
        base.Setup(data);
        _titleName = Locale.t("LABEL_32");
        Game.runtimeData.selectionGridView = new SelectionGridView(false);

        // Tutorial mode gets no switch button, so the ingredient picker cannot be reached from
        // here.
        if (!Game.tutorialMode) {
			multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Inventory_SwitchButton>(ResourcesManager.PrefabLoader.ID.Inventory_SwitchButton_Prefab, multiButtonTopMenuBarContainer_T);
            multiButtonTopMenuBar.Setup(TopButtonOnTapAction, new bool[] { true , false } ) ;

            Game.runtimeData.selectionGridView = new SelectionGridView(false);
        }
    }
    
    public override bool ShouldEnterScene () {
        return base.ShouldEnterScene();
    }
    
    protected override List<DataCardIcon> _CreateDataCardList() {
        List<DataCardIcon> result = new List<DataCardIcon>();

        // The remove entry is added first so it sits at the start of the grid.
        result.Add(new DataCardIcon(DataCardIcon.Type.REMOVE, 0));

        // Fills Game.runtimeData.sortedInventory, so it has to run before the loop below reads
        // that list.
        Game.SortMissionInventory(Game.runtimeData.guildMissionSubmitExpCardRequireExp);

        foreach (var card in Game.runtimeData.sortedInventory) {
            result.Add(new DataCardIcon(card));
        }
        return result;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab) {
        base.OnItemInit(data, prefab);

        prefab.enable = true;
        // Unlike the ingredient picker, no card is checked against the required experience here;
        // every entry is enabled and undimmed.
        prefab.canSelect = true;
        prefab.addOn.midText_TC.gameObject.SetActive(false);
        prefab.Dim(false);
        if (data.type == DataCardIcon.Type.INVENTORY_CARD) {
            prefab.SetBotText(GridViewDataCardIcon.BotTextType.MERGE_EXP);
        }
    }

    protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
        // Not Used
    }

    protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
        switch (data.type) {
        case DataCardIcon.Type.INVENTORY_CARD:
            // Choosing a card always clears the ingredient flag so the mission reads the stored id
            // as a card id.
            Game.runtimeData.isGuildMissionSubmitExpCardIngredient = false;
            Game.runtimeData.guildMissionSubmitExpCardSelectedCardId = data.card.cardId;
            break;
        case DataCardIcon.Type.REMOVE:
            Game.runtimeData.isGuildMissionSubmitExpCardIngredient = false;
            Game.runtimeData.guildMissionSubmitExpCardSelectedCardId = -1;
            break;
        }
        ViewController.SwitchView (ViewIndex.GUILD_MISSION);
    }

    public override void BackPressed () {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView (ViewIndex.GUILD_MISSION);
    }
}
