/*
 * Shows the player's inventory cards as a grid so one slot of a temporary guild-warfare team can
 * be filled or emptied. Setup reads the working team list, the target slot and a last-of-team flag
 * from the view parameters. _RenewAdapter rebuilds the list: a remove entry first, then the
 * sorted, filtered cards, each passed through OnItemInit to be marked as in the deck, over the
 * cost limit, or selectable. A single pick writes into the slot object and switches back, passing
 * both the team list and the slot; Back passes only the team list.
 */
using System;
using System.Collections.Generic;
using TOS;
using UnityEngine;

public class GuildWarfare_SelectSingleAttackTeammate_View : GuildWarfare_Inventory_Selection_View
{
    /// <summary>
    /// Sort options offered here; the first entry is the fallback when the stored sort type is not
    /// among them.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType> { SortType.NEW_GET, SortType.FAVOUR, SortType.ATTRIBUTE, SortType.HP, SortType.ATTACK, SortType.RECOVER, SortType.RACE, SortType.SIZE, SortType.RARITY };

    private List<Team> _temporaryTeams;

    private TeamSlot _teamSlot;

    /// <summary>
    /// Static, so the scroll position is kept across instances of this view.
    /// </summary>
    private static float _storedPosition = 0;

    private ViewIndex _backViewIndex;

    /// <summary>
    /// Only a value of true blocks the remove entry; null or false allows it.
    /// </summary>
    private bool? _lastOfTeam;

    private SortType _sortType
    {
        get
        {
            // The team sort type is shared runtime state, so it can hold a value this view does
            // not offer.
            var sorting_type = (SortType)Game.runtimeData.currentSortingType.team;
            // For example, a stored type outside these nine options reads back as NEW_GET.
            return _availableSortType.Contains(sorting_type) ? sorting_type : _availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.team = (int)value;
        }
    }

    protected override bool _ShowFilter()
    {
        return true;
    }

    protected override List<SortType> _GetAvailableSortType()
    {
        return _availableSortType;
    }

    protected override SortType _GetCurrentSortType()
    {
        return _sortType;
    }

    protected override void _SetAvailableSortType(SortType sortType)
    {
        _sortType = sortType;
    }

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);

        // data is dereferenced here, so Setup needs a non-null ViewData despite the default.
        _temporaryTeams =  data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
        _teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
        _lastOfTeam = data.paramObject<bool?>("KEY_LAST_OF_TEAM");
        _backViewIndex = data.backViewIndex;

        _titleName = Locale.t("MENU_32");
        _scrollAreaRect = new Rect(15, 260, 625, 690);

        Game.runtimeData.selectionGridView = new SelectionGridView();
    }

    public override void WillEnter()
    {
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250.0f, -85.0f, -30f));
        // Shows the selected team's total cost against the user's team size, such as "12/40".
        _titleSize.Setup(_temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost + "/" + Game.runtimeData.user.teamSize, "teamIcon");

        base.WillEnter();
    }

    public override float OnEnter()
    {
        FilterObject._instance.ShowResultOnly(InventoryFilter.FilterType.None);

        return base.OnEnter();
    }

    protected override List<DataCardIcon> _CreateDataCardList()
    {
        var icons = new List<DataCardIcon>();

        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        // The remove entry is added first so it leads the grid, ahead of every card.
        icons.Add(new DataCardIcon(DataCardIcon.Type.REMOVE, 0, (tk2dSpriteCollectionData)null));

        // Sorting must happen before the filtered inventory is read below.
        Game.SortInventory(_sortType, SortCardsFor.SET_TEAM);

        foreach (var card in Game.GetFilteredInventory())
        {
            icons.Add(new DataCardIcon(card));
        }

        return icons;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        prefab.enable = true;
        prefab.canSelect = true;

        // The cost of the card already in the slot is freed when it is replaced, so it is added
        // back in the cost check; an empty slot frees 0.
        var size = _teamSlot.card == null ? 0 : _teamSlot.card.size;
        
        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            // Cost check in the next branch: with team size 40, total cost 38, slot card size 5
            // and candidate size 8, 40-38-8+5 = -1, so the card is made transparent and cannot be
            // selected.
            if (_temporaryTeams[Game.runtimeData.uiTeamIndex].IsInDeck(data.card.cardId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1, 1, 0, 1));
                prefab.Dim(true);
                prefab.canSelect = false;

            }
            else if (Game.runtimeData.user.teamSize - _temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost - data.card.size + size < 0)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_141"), new Color(1, 0.2F, 0.2F, 1));
                prefab.Transparent(true);
                prefab.canSelect = false;
            
            }
            else
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.Dim(false);
                prefab.canSelect = true;
            }
        }
        
   
    }

    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // Removing the last card would leave the team empty, so a dialog is shown and the slot
        // stays unchanged.
        if (_lastOfTeam != null && (bool)_lastOfTeam == true && data.type == DataCardIcon.Type.REMOVE)
        {
            var dialog = new DialogBuilder();
            dialog.SetMessage(Locale.t("DIALOG_20"));
            dialog.AddButton(Locale.t("LABEL_OK"), null, false, true);
            dialog.Show(false);
            return;
        }

        switch (data.type)
        {
            case DataCardIcon.Type.INVENTORY_CARD:
                if (prefab.canSelect == false)
                {
                    // A card that cannot be selected opens its detail popup instead of being
                    // assigned.
                    CardViewController.PopUp(data.card, prefab, () => { return; }, null);
                    return;
                }

                _teamSlot.card = data.card;
                break;

            case DataCardIcon.Type.REMOVE:
                _teamSlot.card = null;
                break;
        }

        var new_data = new View.ViewData();
        new_data.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        new_data.setParamObject("KEY_TARGET_SLOT", _teamSlot);
        // With no back view recorded, control returns to the guild-warfare team selection view.
        ViewController.SwitchView((_backViewIndex == ViewIndex.NONE) ? ViewIndex.GUILD_WARFARE_SELECT_TEAM : _backViewIndex, new_data);
    }

    protected override void _RefreshList()
    {
        _RenewAdapter();
        gridPrefab.Refresh(adapter);
    }

    protected virtual void _RenewAdapter()
    {
        adapter = new ListViewAdapter();

        foreach (var cardIcon in CreateDataCardList())
        {
            var icon = cardIcon;
            icon.SetInitAction(OnItemInit);
            adapter.Add(icon);
        }
        
        // The filter type is applied after the list has been built.
        Game.SetInvFilterType(InventoryFilter.GetFilters());
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        var new_data = new View.ViewData();
        new_data.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        // No target slot is passed, so the previous view receives no slot change.
        ViewController.SwitchView((_backViewIndex == ViewIndex.NONE) ? ViewIndex.GUILD_WARFARE_SELECT_TEAM : _backViewIndex, new_data);
    }

    public override float OnExit()
    {
        // Resets the filter lock state when the view is left.
        FilterObject._instance.SetLockType(FilterObject.LockType.NOTINIT);

        return base.OnExit();
    }
}
