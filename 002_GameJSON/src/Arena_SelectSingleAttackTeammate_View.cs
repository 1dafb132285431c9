/*
 * Shows a card grid for filling one slot of an arena attack team. Setup reads the temporary teams,
 * the target slot and the last-of-team flag from the incoming view data, and picks the view type
 * from the view that opened this one. _CreateDataCardList builds a REMOVE entry followed by the
 * sorted, filtered inventory cards that are flagged for arena attack. OnItemInit then decides for
 * each icon whether it can be picked, based on team membership, the attack flag and the remaining
 * team cost. A pick writes into the shared slot object and switches back, passing the teams and
 * the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System;
using TOS;

public class Arena_SelectSingleAttackTeammate_View : Arena_Inventory_Selection_View
{
    /// <summary>
    /// Teams being edited, indexed by Game.runtimeData.uiTeamIndex; handed back on leaving so that
    /// edits carry over to the caller.
    /// </summary>
    private List<Team> _temporaryTeams;

    /// <summary>
    /// The slot being filled; selection assigns its card directly, and the same object is passed
    /// back under KEY_TARGET_SLOT.
    /// </summary>
    private TeamSlot _teamSlot;
    private ViewIndex _backViewIndex;
    /// <summary>
    /// When true, choosing REMOVE shows a dialog instead of emptying the slot.
    /// </summary>
    private bool? _lastOfTeam;

    /// <summary>
    /// Set only when this view is opened from the play-confirm view with PVE data; when it is set,
    /// the incoming view data is reused as the return data.
    /// </summary>
    private WorldMap_PlayConfirm_View.MyViewObject viewObject;

    public Arena_SelectSingleAttackTeammate_View()
    {
    }

    private List<SortType> _availableSortType = new List<SortType>() {
        SortType.NEW_GET,
        SortType.FAVOUR,
        SortType.ATTRIBUTE,
        SortType.HP,
        SortType.ATTACK,
        SortType.RECOVER,
        SortType.RACE,
        SortType.SIZE,
        SortType.RARITY,
    };
    /// <summary>
    /// Static, so the scroll position survives across instances of this view.
    /// </summary>
    private static float _storedPosition = 0;
    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }
        
    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    /// <summary>
    /// Backed by the shared team sort setting. The getter falls back to NEW_GET when the stored
    /// value is not in the list, and it does not overwrite the stored value.
    /// </summary>
    private SortType _sortType {
        get {
            SortType type = (SortType)Game.runtimeData.currentSortingType.team;
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }

        set {
            Game.runtimeData.currentSortingType.team = (int)value;
        }
    }

    protected override bool _ShowFilter() {
        return true;
    }

    protected override List<SortType> _GetAvailableSortType() {
        return _availableSortType;
    }

    protected override SortType _GetCurrentSortType() {
        return _sortType;
    }

    protected override void _SetAvailableSortType(SortType sortType) {
        _sortType = sortType;
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        // These keys must match the ones that are set again when the view switches back.
        _temporaryTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
        _teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
        _lastOfTeam = data.paramObject<bool?>("KEY_LAST_OF_TEAM");
        _backViewIndex = data.backViewIndex;

        _titleName = Locale.t("MENU_32");
        _scrollAreaRect = new Rect(15, 260, 625, 690);

        Game.runtimeData.selectionGridView = new SelectionGridView(false);
        // Multiplay lobbies give MULTIPLAY. Play confirm gives GUILD only when PVE data is
        // present. Any other caller keeps the view type left by base.Setup.
        if (viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY||viewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
        {
            viewType = ViewType.MULTIPLAY;
        }
        else if (viewData.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM)
        {
            viewObject = this.viewData.paramObject<WorldMap_PlayConfirm_View.MyViewObject>(WorldMap_PlayConfirm_View.PVEDATAKEY);
            if(viewObject != null)
            {
                viewType = ViewType.GUILD;
            }
            
        }
        noFooter = true;
    }

    public override void WillEnter()
    {
        // The title sits at y -80 for the multiplay lobbies and at -85 for any other caller.
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(
            ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250f, (viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || viewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY) ? -80 : -85, -30));
        // Shows the current team's total cost over the user's team size, for example "30/60".
        _titleSize.Setup(_temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost + "/" + Game.runtimeData.user.teamSize, "teamIcon");

        base.WillEnter();
    }

    protected override List<DataCardIcon> _CreateDataCardList(){

        List<DataCardIcon> dataCardIcons = new List<DataCardIcon>();

        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // REMOVE is always the first entry, so the slot can be cleared from the grid.
        dataCardIcons.Add(new DataCardIcon(DataCardIcon.Type.REMOVE, 0, null));

        // The inventory is sorted before the filtered list is read, so the grid order follows
        // _sortType.
        Game.SortInventory(_sortType, SortCardsFor.SET_TEAM);
        foreach (Card card in Game.GetFilteredInventory())
        {
            if (card.isArenaAttackTeam == 1)
                dataCardIcons.Add(new DataCardIcon(card));

        }

        return dataCardIcons;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        prefab.enable = true;
        prefab.canSelect = true;

        // The size of the card already in the slot is credited back, because replacing that card
        // frees its cost.
        int addCost = (_teamSlot.card == null) ? 0 : _teamSlot.card.size;

        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            // The checks run in order: already in this team, then not attack-flagged, then over
            // the cost limit; only a card that passes all of them is selectable.
            if (_temporaryTeams[Game.runtimeData.uiTeamIndex].IsInDeck(data.card.cardId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1f, 1f, 0f, 1f));
                prefab.Dim(true);
                prefab.canSelect = false;
            }

            else if(data.card.isArenaAttackTeam != 1)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Transparent(true);
                prefab.canSelect = false;
            }
            else if (Game.runtimeData.user.teamSize - _temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost - data.card.size + addCost < 0)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_141"), new Color(1f, 0.2f, 0.2f, 1f));
                prefab.Transparent(true);
                prefab.canSelect = false;
            }
            else
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.Dim(false);
                prefab.canSelect = true;
            }
				// The attack buff effect is applied to every inventory card, whatever branch it
				// took above.
				prefab.SetArenaBuffEffect (true, ArenaManager.ArenaBuffType.ATTACK);
        }
    }

    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // Stops the last card of the team from being removed.
        if (_lastOfTeam != null && _lastOfTeam == true && data.type == DataCardIcon.Type.REMOVE)
        {
            var dialog = new DialogBuilder();

            dialog.SetMessage(Locale.t("DIALOG_20"), 0, 0);
            dialog.AddButton(Locale.t("LABEL_OK"), null, false, true, 500, false);
            dialog.Show();
        }

        else
        {
            switch (data.type)
            {
                case DataCardIcon.Type.INVENTORY_CARD:

                    // A card that cannot be picked opens its detail popup instead, and the view
                    // does not switch.
                    if (prefab.canSelect == false)
                    {
                        CardViewController.PopUp(data.card, prefab, delegate
                        {

                        }, null);
                        return;
                    }

                    _teamSlot.card = data.card;
                    break;
                case DataCardIcon.Type.REMOVE:
                    _teamSlot.card = null;
                    break;
                    default: break;
            }

                // A fresh ViewData is used unless PVE data came in, in which case the incoming
                // data is reused so its parameters are carried back.
                var option = new View.ViewData();
                if(this.viewObject != null)
                {
                    option = this.viewData;
                }
                option.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
                option.setParamObject("KEY_TARGET_SLOT", _teamSlot);

                // A back index of 0 falls back to TEAM_TAB_TEAM.
                ViewController.SwitchView(_backViewIndex == 0 ? ViewIndex.TEAM_TAB_TEAM : _backViewIndex, option);
        }
    }

    /// <summary>
    /// Returns the teams without KEY_TARGET_SLOT. A back index of 0 falls back to
    /// ARENA_SELECT_TEAM.
    /// </summary>
    public override void BackPressed() {
        AudioController.sfx.Play(SfxId.BACK_PRESS);

        var option = new View.ViewData();
        if(this.viewObject != null)
        {
            option = this.viewData;
        }
        option.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);

        ViewController.SwitchView(_backViewIndex == 0 ? ViewIndex.ARENA_SELECT_TEAM : _backViewIndex, option);
    }
}
