/*
 * Holds the selection state shared through Game.runtimeData.selectionGridView and the abstract
 * grid view that edits it. SelectionGridView keeps two parallel slot arrays: selectedIds, where an
 * id of zero or below marks an empty slot, and selectedIngredients, which is null for a card slot.
 * Inventory_Selection_View routes icon taps: single-select opens an options overlay or calls the
 * subclass's _SingleSelected, while multi-select toggles cards or adds and removes ingredient
 * copies, then calls _MultiSelected. With shifting on, a removal slides later slots down and
 * renames the slot indices each visible icon tracks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TOS;

public partial class SelectionGridView {
    /// <summary>
    /// Parallel to selectedIds: slot i holds the ingredient chosen in that slot, or null when the
    /// slot is empty or holds a card.
    /// </summary>
    public Ingredient[] selectedIngredients = new Ingredient[0];
    int[] _selectedIds = new int[0];
    int _max;
    bool _isMultiSelect;
    bool _isShiftItems;
    bool _isSelectedAll;
    int _selectedIdsCount;
    /// <summary>
    /// Multi-select allocates max-length arrays and copies the given selections into them,
    /// truncating longer ones and leaving the tail of shorter ones at 0 or null. With max 5 and ids
    /// {3, 8}, selectedIds becomes {3, 8, 0, 0, 0}. An input of exactly max length is used as is
    /// rather than copied.
    /// </summary>
    public SelectionGridView (bool isMultiSelect = false, int max = 0, bool isShiftItems = false, int[] selectedIds = null, Ingredient[] selectedIngredients = null) {
        this.isMultiSelect = isMultiSelect;
        if (isMultiSelect) {
            this.max = max;
            this.isShiftItems = isShiftItems;
            this.selectedIds = new int[max];
            this.selectedIngredients = new Ingredient[max];

            if (selectedIngredients != null) {
                if (selectedIngredients.Length == max) {
                    this.selectedIngredients = selectedIngredients;
                } else if (selectedIngredients.Length > max) {
                    for (int i = 0; i < max; i++) {
                        this.selectedIngredients[i] = selectedIngredients[i];
                    }
                } else if (selectedIngredients.Length < max) {
                    for (int i = 0; i < selectedIngredients.Length; i++) {
                        this.selectedIngredients[i] = selectedIngredients[i];
                    }
                }
            }

            if (selectedIds != null) {
                if (selectedIds.Length == max) {
                    this.selectedIds = selectedIds;
                } else if (selectedIds.Length > max) {
                    for (int i = 0; i < max; i++) {
                        this.selectedIds[i] = selectedIds[i];
                    }
                } else if (selectedIds.Length < max) {
                    for (int i = 0; i < selectedIds.Length; i++) {
                        this.selectedIds[i] = selectedIds[i];
                    }
                }
            }
        } else {
            // Single-select ignores max and isShiftItems, keeping max at 0 and taking any given
            // arrays unchanged.
            this.max = 0;
            this.selectedIds = new int[0];
            this.selectedIngredients = new Ingredient[0];
            if (selectedIds != null) {
                this.selectedIds = selectedIds;
            }
            if (selectedIngredients != null) {
                this.selectedIngredients = selectedIngredients;
            }
            this.isShiftItems = false;
        }
    }
	//store which cards or ingredient are selected

    public bool isSelectedAll {
        get {
            // Recomputed on every read from TotalSelectedCount, so a value written through the
            // setter lasts only until the next get; with max 0 this always reads true.
            if (TotalSelectedCount >= _max) {
                _isSelectedAll = true;
            } else {
                _isSelectedAll = false;
            }
            return _isSelectedAll;
        }
        set {
            _isSelectedAll = value;
        }
    }

    public int[] selectedIds {
        get {
            return _selectedIds;
        }
        set {
            _selectedIds = value;
        }
    }

    public int selectedIdsCount {
        get {
            // Gives the same count as TotalSelectedCount; the setter's value is overwritten on the
            // next read.
            _selectedIdsCount = 0;
            foreach (var id in selectedIds) {
                if (id > 0) _selectedIdsCount++;
            }
            return _selectedIdsCount;
        }
        set {
            _selectedIdsCount = value;
        }
    }

    public bool IsFull () {
        // True when no slot holds an id of zero or below, so a zero-length array also counts as
        // full.
        if (_selectedIds == null) {
            return true;
        }
        return _selectedIds.Count( id => id <= 0) <= 0;
    }
    public int TotalSelectedCount {
        get {
            return _selectedIds.Where(i => i > 0).ToList().Count;
        }
    }
    public int max {
        get {
            return _max;
        }
        set {
            _max = value;
        }
    }
    public bool isMultiSelect {
        get {
            return _isMultiSelect; 
        }
        set {
            _isMultiSelect = value;
        }
    }
    public bool isShiftItems {
        get {
            return _isShiftItems; 
        }
        set {
            _isShiftItems = value;
        }
    }
    public void ResetSelectedIds() {
        // Zeroes every id slot but leaves selectedIngredients as it was.
        selectedIds = new int[max];
    }
}

public abstract class Inventory_Selection_View : Inventory_BaseGrid_View {

    protected Inventory_Selection_View() : base() { }

    /// <summary>
    /// Subclasses report which sort types to offer; an empty list yields no sorting options.
    /// </summary>
    protected abstract List<SortType> _GetAvailableSortType ();

    protected abstract SortType _GetCurrentSortType ();

    protected abstract void _SetAvailableSortType (SortType sortType);

    /// <summary>
    /// Receives a final pick in single-select mode, either from the overlay's first option or
    /// directly for non-selectable icons and other entry types.
    /// </summary>
    protected abstract void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab);

    protected abstract void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab);

    protected abstract List<DataCardIcon> _CreateDataCardList();
    public override List<DataCardIcon> CreateDataCardList() {
        return _CreateDataCardList();
    }

    /// <summary>
    /// Removes one copy of an ingredient. The first slot whose id equals its MonsterId and whose
    /// entry equals it by == is set to -1 and null, and that slot index leaves the icon's
    /// ingredientIndices. Without shifting it stops there.
    /// </summary>
    void _DeSelectIngredient (DataCardIcon data, GridViewDataCardIcon prefab) {
        int firstDeselectIndex = -1;
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++) {
            if (firstDeselectIndex == -1) {
                if (Game.runtimeData.selectionGridView.selectedIds[i] == data.ingredient.MonsterId && Game.runtimeData.selectionGridView.selectedIngredients[i] == data.ingredient) {
                    Game.runtimeData.selectionGridView.selectedIds[i] = -1;
                    Game.runtimeData.selectionGridView.selectedIngredients[i] = null;
                    prefab.addOn.ingredientIndices.Remove(i);
                    Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
                    firstDeselectIndex = i;
                    if (!Game.runtimeData.selectionGridView.isShiftItems) {
                        return;
                    }
                }
            } else {
                //during shifting if encounter deselected item or different item, swap to assign empty cell first 
                if (Game.runtimeData.selectionGridView.isShiftItems) {
                    // With shifting, every later slot moves down one: slots [A, B, C, 0, 0] minus
                    // B become [A, C, -1, -1, -1], and any icon that tracked index 2 now tracks
                    // index 1.
                    Game.runtimeData.selectionGridView.selectedIds[firstDeselectIndex] = Game.runtimeData.selectionGridView.selectedIds[i];
                    Game.runtimeData.selectionGridView.selectedIngredients[firstDeselectIndex] = Game.runtimeData.selectionGridView.selectedIngredients[i];

                    // Every available icon is scanned so ingredient icons other than the tapped
                    // one keep their slot indices in step with the moved entries.
                    Dictionary<object, GridOption> itemOfPrefabPosition = gridPrefab.GetAvailableItems();

                    // Reset ingredient listings
                    foreach (KeyValuePair<object, GridOption> kv in itemOfPrefabPosition) {
                        var gridViewDataCardIcon = (GridViewDataCardIcon) kv.Value;
                        if (gridViewDataCardIcon.addOn.ingredientIndices.Contains(i)) {
                            gridViewDataCardIcon.addOn.ingredientIndices.Remove(i);
                            gridViewDataCardIcon.addOn.ingredientIndices.Add(firstDeselectIndex);
                        }
                    }

                    Game.runtimeData.selectionGridView.selectedIds[i] = -1;
                    Game.runtimeData.selectionGridView.selectedIngredients[i] = null;
                    Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
                    firstDeselectIndex++;
                }
            }
        }
        if (firstDeselectIndex != -1 && Game.runtimeData.selectionGridView.isShiftItems) {
            return;
        }
    }
    /// <summary>
    /// Puts one copy of the ingredient into the first slot whose id is zero or below and records
    /// that slot on the icon; if no slot is free, nothing changes.
    /// </summary>
    void _SelectIngredient (DataCardIcon data, GridViewDataCardIcon prefab) {
        int firstSelectableIndex = -1;
        int firstDeselectIndex = -1;
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++) {
            //find first selectable points do not break for loop
            if (firstDeselectIndex == -1 && Game.runtimeData.selectionGridView.selectedIds[i] <= 0 && firstSelectableIndex == -1) {
                firstSelectableIndex = i;
            }
        }

        if (firstDeselectIndex != -1 && Game.runtimeData.selectionGridView.isShiftItems) {
            return;
        }
        if (firstSelectableIndex >= 0) {
            Game.runtimeData.selectionGridView.selectedIds[firstSelectableIndex] = data.ingredient.MonsterId;
            Game.runtimeData.selectionGridView.selectedIngredients[firstSelectableIndex] = data.ingredient;


            prefab.addOn.ingredientIndices.Add(firstSelectableIndex);
            Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
        }
    }


    /// <summary>
    /// Sets up icons for multi-selection and bottom text. Ingredient icons get four button
    /// callbacks, and every change they make is followed by _MultiSelected so the subclass sees the
    /// updated slots.
    /// </summary>
    public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab) {
        prefab.enable = true;
        prefab.canSelect = true;
        if (data.type == DataCardIcon.Type.INGREDIENT) {
            prefab.SetUpIngredientSelectionButtons(() => {
                // Takes only the first copy: it requires that none of this ingredient is selected
                // yet, that a slot is free and that stock is left.
                if (!Game.runtimeData.selectionGridView.IsFull() && prefab.addOn.IngredientSelectedQuantity < data.ingredient.Quantity && prefab.addOn.IngredientSelectedQuantity == 0) {
                    _SelectIngredient(data, prefab);
                    _MultiSelected(data, prefab);
                }
            },
            () => {
                return;
                // select all
            },
            () => {
                // + to select more
                if (!Game.runtimeData.selectionGridView.IsFull() && prefab.addOn.IngredientSelectedQuantity < data.ingredient.Quantity && !Game.runtimeData.selectionGridView.isSelectedAll) {
                      _SelectIngredient(data, prefab);
                    _MultiSelected(data, prefab);
                }
            },
            () => {
                // - to deselect
                if (prefab.addOn.IngredientSelectedQuantity > 0) {
                    _DeSelectIngredient(data, prefab);
                    _MultiSelected(data, prefab);
                }
            });
        }


        if (data.type == DataCardIcon.Type.INVENTORY_CARD) {
            prefab.addOn.BotText_TC.gameObject.SetActive(true);
            // Picks the bottom stat from the current sort type; types not listed, such as NONE,
            // leave the bottom text unset here.
            switch (_GetCurrentSortType()) {
                case SortType.NEW_GET:
                case SortType.ATTRIBUTE:
                case SortType.FAVOUR:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
                    break;
                case SortType.RACE:
                case SortType.ARENA_DEFENSE_CARD_BOSS_SKILL:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
                    break;
                case SortType.HP:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.HP);
                    break;
                case SortType.ATTACK:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.ATTACK);
                    break;
                case SortType.RECOVER:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.RECOVER);
                    break;
                case SortType.SELL_COIN:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.SELL_COIN);
                    break;
                case SortType.MERGE_EXP:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.MERGE_EXP);
                    break;
                case SortType.RECOMMAND_MERGE:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.SKILL_LV);
                    break;
                case SortType.EXTRACTABLE_SOUL:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.EXTRACTABLE_SOUL);
                    break;
                case SortType.SIZE:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.SIZE);
                    break;
                case SortType.RARITY:
                    prefab.SetBotText(GridViewDataCardIcon.BotTextType.RARITY);
                    break;
            }
        }
        // Race is also shown for merge-experience sorting and whenever a race filter is active,
        // not only for race sorting.
        if (_GetCurrentSortType() == SortType.RACE || (_GetCurrentSortType() == SortType.MERGE_EXP) || InventoryFilter.IsFilteringRace()) {
                prefab.ShowRace(true);
        }

    }

    public override void OnIconTapped (DataCardIcon data, GridViewDataCardIcon prefab) {
        // In single-select mode, a selectable card or ingredient opens the options overlay, and
        // ingredients are shown there through a fake card built from them. A non-selectable icon
        // goes straight to _SingleSelected, as do other types such as REMOVE.
        if (!Game.runtimeData.selectionGridView.isMultiSelect) {
            switch (data.type) {
            case DataCardIcon.Type.INVENTORY_CARD:
                AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
                if (prefab.canSelect) {
                    PopUpOverlay(data.card, data, prefab);
                } else {
                    _SingleSelected(data, prefab);
                }
                break;
            case DataCardIcon.Type.INGREDIENT:
                if (prefab.canSelect) {
                    PopUpOverlay(data.ingredient.CreateFakeCard(), data, prefab);
                } else {
                    _SingleSelected(data, prefab);
                }
                break;
            default:
                AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
                _SingleSelected(data, prefab);
                break;
            }
        } else {
            // In multi-select mode the click sound plays only when the toggle took effect, but
            // _MultiSelected runs after every tap, whatever the type or outcome.
            switch (data.type) {
            case DataCardIcon.Type.INVENTORY_CARD:
                if (prefab.canSelect && _SelectCard(data.card.cardId)) {
                    AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
                }
                break;
            case DataCardIcon.Type.INGREDIENT:
                if (prefab.canSelect) {
                    prefab.OnIngredienSelected();
                    AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
                }
                break;
            }
            _MultiSelected(data, prefab);
        }
    }

    /// <summary>
    /// Toggles a card: if already selected (a slot with its id and no ingredient) it is removed,
    /// and with shifting later slots move left; otherwise it takes the first empty slot. Returns
    /// false only when adding and no slot is free, or when the card is selected and the grid may not unselect it.
    /// </summary>
    bool _SelectCard (int cardId) {
        // Cards are told apart from ingredients by a null selectedIngredients entry, so that array
        // must be at least as long as selectedIds. With ids [5, 7, 9, 0, 0], toggling 7 with
        // shifting gives [5, 9, -1, -1, -1]. Without shifting it gives [5, -1, 9, 0, 0], and the
        // next added card fills slot 1. Toggling 3 on the original gives [5, 7, 9, 3, 0].
        if (!Game.runtimeData.selectionGridView.canUnselectSelectedItems && Game.runtimeData.selectionGridView.selectedIds.Contains(cardId)) {
            return false;
        }
        int firstSelectableIndex = -1;
        int firstDeselectIndex = -1;
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++) {
            //find first deselect points, if not deslected shift forward. after last selected point, shift all
            if (firstDeselectIndex == -1) {
                //find first selectable points do not break for loop
                if (Game.runtimeData.selectionGridView.selectedIds[i] <= 0 && firstSelectableIndex == -1) {
                    firstSelectableIndex = i;
                }
                //deselect specific item
                if (Game.runtimeData.selectionGridView.selectedIds[i] == cardId && Game.runtimeData.selectionGridView.selectedIngredients[i] == null) {
                    Game.runtimeData.selectionGridView.selectedIds[i] = -1;
                    Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
                    firstDeselectIndex = i;
                    if (!Game.runtimeData.selectionGridView.isShiftItems) {
                        return true;
                    }
                }
            }
            //if selected item or deselected item encountered, dont assign to current pos, assign to pos-1
            else {
                //during shifting if encounter deselected item or different item, swap to assign empty cell first 
                if (Game.runtimeData.selectionGridView.isShiftItems) {
                    Game.runtimeData.selectionGridView.selectedIds[firstDeselectIndex] = Game.runtimeData.selectionGridView.selectedIds[i];
                    Game.runtimeData.selectionGridView.selectedIngredients[firstDeselectIndex] = Game.runtimeData.selectionGridView.selectedIngredients[i];
                    // Keeps every icon's ingredientIndices in step with the moved slots, as in
                    // _DeSelectIngredient.
                    foreach (KeyValuePair<object, GridOption> kv in gridPrefab.GetAvailableItems()) {
                        var gridViewDataCardIcon = (GridViewDataCardIcon) kv.Value;
                        if (gridViewDataCardIcon.addOn.ingredientIndices.Contains(i)) {
                            gridViewDataCardIcon.addOn.ingredientIndices.Remove(i);
                            gridViewDataCardIcon.addOn.ingredientIndices.Add(firstDeselectIndex);
                        }
                    }
					Game.runtimeData.selectionGridView.selectedIds[i] = -1;
                    Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
                    Game.runtimeData.selectionGridView.selectedIngredients[i] = null;
                    firstDeselectIndex++;
                }
            }
        }
        // Once a card has been removed with shifting, it is not added back in the empty slot.
        if (firstDeselectIndex != -1 && Game.runtimeData.selectionGridView.isShiftItems) {
            return true;
        }
        if (firstSelectableIndex >= 0) {
            Game.runtimeData.selectionGridView.selectedIds[firstSelectableIndex] = cardId;
            Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Builds the options overlay: the first option (MENU_39) calls _SingleSelected, and the detail
    /// option (MENU_40) is left out only in tutorial mode on the helper-selection view.
    /// </summary>
    public void PopUpOverlay (Card card, DataCardIcon data, GridViewDataCardIcon prefab) {
        var list = new List<CardOptions_View.Option>(){
            new CardOptions_View.Option(Locale.t("MENU_39"), () => {
                _SingleSelected(data, prefab);
            }, true),

        };
        if (!Game.tutorialMode || viewIdentifier != ViewIndex.INVENTORY_HELPERSELECTION) {
            list.Add(
            new CardOptions_View.Option(Locale.t("MENU_40"), () => {
                CardViewController.PopUp(card, CardOptions_View.cardIcon, () => { });
            }, false)
            );
        }

        CardOptions_View.Prompt(null, card, list);
    }
    protected override List<SortingOptions.Option> _CreateSortingOptions () {
        var result = new List<SortingOptions.Option>();
        foreach (var sortType in _GetAvailableSortType()) {
            // Copied into a local so each option's lambda keeps its own sort type.
            SortType tempSortType = sortType;
            result.Add(
                new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () => {
                    // The new sort type is stored before _RefreshList so the rebuilt list uses it.
                    _SetAvailableSortType(tempSortType);
                    _RefreshList();
                })
            );
        }
        return result;
    }
}
