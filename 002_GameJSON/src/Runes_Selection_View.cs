/*
 * Base class for rune grid screens where the player picks runes or rune essences from an inventory
 * grid. In multi-select mode a tap on a selectable rune or essence toggles its id inside the
 * fixed-length _runeslist slot array through _SelectCard. Every multi-select tap then goes to the
 * subclass's _MultiSelected so it can redraw the markers. In single mode the tap goes straight to
 * _SingleSelected. Subclasses supply the card list, the sort types and the selection handlers, and
 * their Setup replaces _runeslist with an array of the length they need.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public abstract class Runes_Selection_View : Runes_BaseGrid_View
{
    /// <summary>
    /// Chooses which branch OnIconTapped takes; subclasses set it in Setup.
    /// </summary>
    public bool _isMultiSelect;
    public const string KEY_TEMPORARY_RUNES = "KEY_TEMPORARY_RUNES";
    public const string KEY_TARGET_SLOT = "KEY_TARGET_SLOT";
    public const string KEY_UPGRADE_TARGET = "KEY_UPGRADE_TARGET";


    public int _runeSlot;
    /// <summary>
    /// Slot array of selected ids. A value above zero is a picked id and zero or less is an empty
    /// slot, so the array length is the selection limit.
    /// </summary>
    public int[] _runeslist = new int[3];
    public Rune _targetRune;

    #region Abstract
    protected abstract List<SortType> _GetAvailableSortType();

    protected abstract SortType _GetCurrentSortType();

    protected abstract void _SetAvailableSortType(SortType sortType);

    protected abstract void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab);

    protected abstract void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab);

    protected abstract List<DataCardIcon> _CreateDataCardList();
    #endregion

    public override List<DataCardIcon> CreateDataCardList()
    {
        return _CreateDataCardList();
    }

    /// <summary>
    /// Sets every icon to enabled and selectable by default; subclasses call this first and then
    /// narrow the state.
    /// </summary>
    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;
    }

    public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        if (!_isMultiSelect)
        {//is single
            switch (data.type)
            {
                case DataCardIcon.Type.INVENTORY_RUNES:
                    // A rune icon that cannot be selected still reaches _SingleSelected, only
                    // without the click sound.
                    if (!prefab.canSelect)
                    {
                        _SingleSelected(data, prefab);
                    }
                    else
                    {
                        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                        _SingleSelected(data, prefab);
                    }

                    break;
                default:
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    _SingleSelected(data, prefab);

                    break;

            }



        }
        else
        {//is multi
            switch (data.type)
            {
                case DataCardIcon.Type.INVENTORY_RUNES:

                    // The && short-circuits, so an unselectable icon never changes the slots. The
                    // sound plays only when _SelectCard placed or removed the id.
                    if (prefab.canSelect && _SelectCard(data.rune.runeId))
                    {
                        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    }

                    break;
                case DataCardIcon.Type.INVENTORY_ESSENCE:
                    if (prefab.canSelect && _SelectCard(data.essence.runeEssenceId))
                    {
                        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    }

                    break;

            }
            // Runs for every tapped card type, whether or not the slots changed, so subclasses
            // check canSelect themselves where that matters.
            _MultiSelected(data, prefab);

        }
    }
    /// <summary>
    /// Toggles runeId in _runeslist and reports whether anything changed. If the id is already
    /// present, its slot becomes -1. With isShiftItems on, each later slot moves one place left, so
    /// [5,7,9] minus 7 gives [5,9,-1]; with it off the result is [5,-1,9]. Otherwise the id goes
    /// into the first slot holding zero or less, so adding 3 to [5,-1,9] gives [5,3,9]. Returns
    /// false when no slot is free.
    /// </summary>
    bool _SelectCard(int runeId)
    {
        int firstEmptySlotIndex = -1;
        int firstDigitSlotIndex = -1;

        for (int i = 0; i < _runeslist.Length; i++)
        {
            if (firstDigitSlotIndex == -1)
            {
                if (_runeslist[i] <= 0 && firstEmptySlotIndex == -1)
                {
                    firstEmptySlotIndex = i;
                }
                if (_runeslist[i] == runeId)
                {
                    _runeslist[i] = -1;
                    _runeslist = _runeslist;
                    firstDigitSlotIndex = i;

                    //find first digit
                    if (!Game.runtimeData.selectionGridView.isShiftItems)
                    {
                        return true;
                    }
                }


            }
            else
            {
                // Reached only after the match: slot i moves into the gap, and the gap moves one
                // step right.
                if (Game.runtimeData.selectionGridView.isShiftItems)
                {
                    //shift all digit
                    _runeslist[firstDigitSlotIndex] = _runeslist[i];
                    _runeslist[i] = -1;
                    _runeslist = _runeslist;
                    firstDigitSlotIndex++;
                }

            }

        }

        if (firstDigitSlotIndex != -1 && Game.runtimeData.selectionGridView.isShiftItems)
        {
            return true;
        }

        if (firstEmptySlotIndex >= 0)
        {
            _runeslist[firstEmptySlotIndex] = runeId;
            _runeslist = _runeslist;
            return true;
        }

        return false;
    }

    public void PopUpOverlay(Rune rune, DataCardIcon data, GridViewDataCardIcon prefab)
    {
        var options = new List<CardOptions_View.Option>();

        // The first option routes the rune through the subclass's single-selection handler; the
        // second has an empty action.
        options.Add(new CardOptions_View.Option(Locale.t("MENU_39"), () =>
        {
            _SingleSelected(data, prefab);
        }, true));
        // The second option is left out only in tutorial mode while this is the helper selection
        // view.
        if (!Game.tutorialMode || viewIdentifier != ViewIndex.INVENTORY_HELPERSELECTION)
            options.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () => { }, false));

        CardOptions_View.Prompt(Game.runtimeData.user, rune, options, Locale.t("LABEL_CANCEL"));
    }

    protected override List<SortingOptions.Option> _CreateSortingOptions()
    {
        var options = new List<SortingOptions.Option>();
        foreach (var sortType in _GetAvailableSortType())
        {
            // The closure captures this local, so each option applies its own sort type.
            var tempSortType = sortType;
            options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () =>
            {
                _SetAvailableSortType(tempSortType);
                _RefreshList();
            }, 0));
        }
        return options;
    }
}
