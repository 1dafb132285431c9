/*
 * A rune picker screen that puts one rune into one slot of a temporary team, or clears that slot,
 * and then switches back to the screen it came from. Setup reads the teams, the target slot and
 * the team from the incoming view data, and it works out which card sits in the slot.
 * _CreateDataCardList builds the grid: a remove entry comes first, followed by the sorted and
 * filtered runes. OnItemInit then dims runes that cannot be chosen. Choosing an entry writes the
 * rune into the slot and passes the teams and the slot back. The sort choice is kept in
 * Game.runtimeData, so it outlives this view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Runes_SetMember_View.
/// </summary>
public class Runes_SetMember_View : Runes_Selection_View
{
    private List<Team> _temporaryTeams;
    private Team _temporaryTeam;
    private TeamSlot _teamSlot;
    /// <summary>
    /// Static, so one saved scroll position is shared by every instance and kept between visits to
    /// this view.
    /// </summary>
    private static float _storedPosition = 0;
    private ViewIndex _backViewIndex;
    private bool? _lastOfTeam = null;
    private Card _currentCard;
    private WorldMap_PlayConfirm_View.MyViewObject viewObject;

    /// <summary>
    /// _availableSortType.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.NEW_GET,
        SortType.MODE,
        SortType.ATTRIBUTE,
        SortType.RACE,
        SortType.RARITY,
        SortType.SKILL,
        SortType.SPECIAL_CRAFT_TYPE
    };

    /// <summary>
    /// constructor.
    /// </summary>
    public Runes_SetMember_View () {}

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    /// <summary>
    /// Gets or sets the type of the sort.
    /// </summary>
    /// <value>The type of the sort.</value>
    private SortType _sortType
    {
        // Tutorial mode always reports NEW_GET, whatever is stored. Otherwise a stored value that
        // is not in _availableSortType falls back to element 0, which is NEW_GET.
        get
        {
            if (Game.runeTutorialMode)
                return SortType.NEW_GET;
            
            SortType runeTeamSortType = (SortType)Game.runtimeData.currentSortingType.runeTeam;
            return _availableSortType.Contains(runeTeamSortType) ?
                        runeTeamSortType :
                        _availableSortType[0];
        }

        set
        {
            Game.runtimeData.currentSortingType.runeTeam = (int)value;
        }
    }

    /// <summary>
    /// Gets or sets the last sort type. It's a sort type which previously set.
    /// </summary>
    /// <value>The last sort type.</value>
    private SortType _lastSortType
    {
        get
        {
            SortType lastRuneTeamSortType = (SortType)Game.runtimeData.currentSortingType.lastRuneTeam;
            return _availableSortType.Contains(lastRuneTeamSortType) ?
                        lastRuneTeamSortType :
                        _availableSortType[0];
        }

        // SKILL is never recorded as the last sort type. For example, going MODE, then SKILL, then
        // RARITY leaves the last sort type at MODE, because the SKILL write is dropped.
        set
        {
            if (value != SortType.SKILL)
            {
                Game.runtimeData.currentSortingType.lastRuneTeam = (int)value;
            }
        }
    }

    protected override bool _ShowFilter()
    {
        return true;
    }

    /// <summary>
    /// Return the available sort types.
    /// </summary>
    /// <returns>The available sort type.</returns>
    protected override List<SortType> _GetAvailableSortType()
    {
        return _availableSortType;
    }

    /// <summary>
    /// Return the current sort type.
    /// </summary>
    /// <returns>The current sort type.</returns>
    protected override SortType _GetCurrentSortType()
    {
        return _sortType;
    }

    /// <summary>
    /// Set the available sort type.
    /// </summary>
    /// <param name="sortType">Sort type.</param>
    protected override void _SetAvailableSortType(SortType sortType)
    {
        // The old value must be saved before it is overwritten; swapping these two lines would
        // make the last sort type equal the new one.
        _lastSortType = _sortType;
        _sortType = sortType;
    }

    /// <summary>
    /// Raises before enter action.
    /// </summary>
    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        // All of these keys must be supplied by the caller, because data is used here without a
        // check.
        _temporaryTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
        _teamSlot = data.paramObject<TeamSlot>(KEY_TARGET_SLOT);
        _temporaryTeam = data.paramObject<Team>("KEY_TEMPORARY_TEAM");
        _lastOfTeam = data.paramObject<bool?>("KEY_LAST_OF_TEAM");

        // The slot index picks the team card that chosen runes must suit; this card may be null,
        // and OnItemInit handles that case.
        _currentCard = _temporaryTeam.cards[_teamSlot.index];

        _backViewIndex = data.backViewIndex;

        _titleName = Locale.t("MENU_150");
        _scrollAreaRect = new Rect(15.0f, 260.0f, 625.0f, 690.0f);

        // Opening the view always resets the stored sort type to MODE. In tutorial mode the getter
        // still reports NEW_GET.
        _sortType = SortType.MODE;
        Game.runtimeData.selectionGridView = new SelectionGridView(false);

        // When entered from either multiplayer lobby, the view uses the multiplayer style and
        // hides its footer.
        if(currentViewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || currentViewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
        {
            viewType = View.ViewType.MULTIPLAY;
            noFooter = true;
        }

        if(currentViewData.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM)
        {
            // The guild style is used only when the world-map confirm data is present. That same
            // object also makes both exit paths reuse currentViewData.
            viewObject = currentViewData.paramObject<WorldMap_PlayConfirm_View.MyViewObject>(WorldMap_PlayConfirm_View.PVEDATAKEY);
            if(viewObject != null)
            {
                viewType = View.ViewType.GUILD;
            }
        }
    }

    /// <summary>
    /// Raises before WillEnter action.
    /// </summary>
    public override void WillEnter()
    {
        // The title badge sits at y -80 when entered from a multiplayer lobby and at -85
        // otherwise; this matches the footer-less layout set in Setup.
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(
            ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab,
            titleBar.transform,
            new Vector3(-250.0f, (currentViewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || currentViewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY) ? -80.0f : -85.0f, -30.0f)
        );
        // The badge shows the current capacity of the rune inventory.
        _titleSize.Setup(Game.runtimeData.user.runesInventory.currentCapacity.ToString(), "box", false);

        // The tutorial pointer and mask are set up before base.WillEnter runs.
        if (Game.runeTutorialMode)
            SetupRuneTutorial();

        base.WillEnter();
    }

    /// <summary>
    /// Creates the data card list.
    /// </summary>
    /// <returns>The data card list.</returns>
    protected override List<DataCardIcon> _CreateDataCardList()
    {
        List<DataCardIcon> dataCardIconList = new List<DataCardIcon>();

        // Update the title.
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        // Insert remove card info at top.
        dataCardIconList.Add(new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_REMOVE, 0));

        // Sort runes.
        Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.SET_TEAM, false);

        // Insert runes data with filtered.
        foreach(Rune rune in Game.GetFilteredRuneInventory())
            dataCardIconList.Add(new DataCardIcon(rune));

        return dataCardIconList;
    }

    /// <summary>
    /// Raises the item init event.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="prefab">Prefab.</param>
    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);

        // Every entry starts enabled and selectable, so the remove entry is always choosable; only
        // rune entries are restricted below.
        prefab.enable = true;
        prefab.canSelect = true;

        if (data.type == DataCardIcon.Type.INVENTORY_RUNES)
        {
            // Only the SKILL sort changes an item, by showing its skill icon; all other listed
            // sort types leave it as it is.
            switch(_sortType)
            {
            case SortType.NEW_GET:
            case SortType.ATTRIBUTE:
            case SortType.MODE:
            case SortType.RARITY:
            case SortType.RACE:
            case SortType.SPECIAL_CRAFT_TYPE:
                break;
            case SortType.SKILL:
                prefab.ShowSkillIcon(true);
                break;
            }

            // A rune that is already in the temporary team is labelled, dimmed and made
            // unselectable, whatever card the slot holds.
            if (_temporaryTeam.IsRuneInDeck(data.rune.runeId) == true)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1f, 1f, 0f, 1f));
                prefab.Dim(true);
                prefab.canSelect = false;
            }
            else
            {
                // With no card in the slot, every rune that is not already in the deck stays
                // selectable.
                if (_currentCard != null && data.rune.usable(_currentCard) == false)
                {
                    prefab.Dim(true);
                    prefab.canSelect = false;
                }
                else
                {
                    // The label is hidden again here as well as set active above, so a selectable
                    // rune never shows the in-deck text.
                    prefab.addOn.midText_TC.gameObject.SetActive(false);
                    prefab.Dim(false);
                    prefab.canSelect = true;
                }
            }
        }
    }

    /// <summary>
    /// Raises the multi selected event.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="prefab">Prefab.</param>
    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    /// <summary>
    /// Raises the single selected event.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="prefab">Prefab.</param>
    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        switch(data.type)
        {
        case DataCardIcon.Type.INVENTORY_RUNES:
            // Tapping a blocked rune only opens its detail popup, with an empty callback. It
            // returns without touching the slot or leaving the view.
            if (prefab.canSelect == false)
            {
                CardViewController_Rune.PopUp(data.rune, prefab, delegate()
                {
                });
                return;
            }

            _teamSlot.rune = data.rune;
            break;

        case DataCardIcon.Type.INVENTORY_RUNES_REMOVE:
            _teamSlot.rune = null;
            break;
        }

        // A fresh ViewData is used unless world-map confirm data exists. In that case the current
        // data is reused so its parameters travel back to the confirm screen.
        View.ViewData viewData = new View.ViewData();
        if(viewObject != null)
        {
            viewData = currentViewData;
        }
        viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        viewData.setParamObject(KEY_TARGET_SLOT, _teamSlot);
        // A back index of NONE falls back to the single team selection screen.
        ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.TEAM_SELECTION_SINGLE : _backViewIndex, viewData);
    }

    /// <summary>
    /// Unlike a selection, going back does not pass the target slot, and the slot's rune is left
    /// unchanged.
    /// </summary>
    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);

        View.ViewData viewData = new View.ViewData();
        if(viewObject != null)
        {
            viewData = currentViewData;
        }
        viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.TEAM_SELECTION_SINGLE : _backViewIndex, viewData);
    }

    /// <summary>
    /// Acts only at the step for setting the leader rune. It places an upward arrow and a mask at
    /// the rune position, shifted by the tutorial offsets, and then advances the tutorial.
    /// </summary>
    public void SetupRuneTutorial()
    {
        RuneTutorialController.Step step = RuneTutorialController.currentStep;
        if (step == RuneTutorialController.Step.PHASE1_SET_LEADER_RUNE)
        {
            Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(200f + Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_X, -360f + Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y, -200f), Arrow.direction.UP);
            Arrow.instance.PlayAnimation();

            Common.CreateGameMenuMask(new Rect(145f + Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_X, 260.0f - Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y, 100f, 100f), true);
            // Cleanup runs when the view switches: it removes the mask, clears
            // ViewController.waiting and kills the arrow if one still exists.
            onSwitchingView += delegate() {
                MenuLayer.KillTutorMask();

                ViewController.waiting = false;

                if (Arrow.instance != null)
                    Arrow.instance.Kill();
            };

            RuneTutorialController.Continue();
        }
    }
}
