/*
 * Lets one player in a co-op room pick the cards for their share of a shared six-slot team, where
 * slots 0 to 4 hold team cards and slot 5 holds the helper, from a sorted and filtered inventory
 * grid. Setup maps each slot to its owning coopPlayerIndex and copies this player's current picks
 * from the shared MultiPlay_Lobby_View_Data team and helper into
 * Game.runtimeData.selectionGridView. That selection is the state every later step reads: the cost
 * in the title, each grid item's state, the footer icons and the footer taps. Confirm and the
 * right button write the selection back into the shared team and helper before switching view;
 * Back switches without writing it. For the player who owns the helper slot, the selection array
 * is filled and read in reverse, so loading, saving and footer taps all walk it backwards.
 */
using System;
using System.Collections.Generic;
using TOS;

public class Team_SetCoopTeam_View : Inventory_Selection_View, IMPViewListener, IMPWaitingRoomListener
{
    List<Team> _temporaryTeams;
    Team _temporaryTeam;
    /// <summary>
    /// View to return to, taken from the Setup data; a value of 0 sends both confirm and back to
    /// MULTIPLAY_LOBBY.
    /// </summary>
    ViewIndex _backViewIndex;
    /// <summary>
    /// Set only when entering from WORLDMAP_PLAY_CONFIRM with PVE data present; when set, confirm
    /// checks for an empty team and outgoing view data reuses fgf.
    /// </summary>
    WorldMap_PlayConfirm_View.MyViewObject viewObject;
    /// <summary>
    /// Filled lazily by GetSelf and kept once found.
    /// </summary>
    private MPRoomPlayer self;
    /// <summary>
    /// For each of the six slots, the coopPlayerIndex that owns it; index 5 is the helper slot.
    /// </summary>
    private int[] _playerMonsterIndex;
    private int[] selectedRuneIds;
    /// <summary>
    /// Sum of the sizes of the selected cards, recomputed by refreshTeamSize and compared against
    /// _teamSize in _InitItemState.
    /// </summary>
    private int totalCost = 0;
    public Inventory_MultiSelection_FooterPanel footerPanel;
    public tk2dSlicedSprite outerBackground_Sprite;
    private string overCost_Text = string.Empty;


    #region Properties
    /// <summary>
    /// Static, so the scroll position outlives any one instance of this view.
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
    /// Tutorial mode forces NEW_GET; a stored sort that is not in the available list falls back to
    /// its first entry, NEW_GET.
    /// </summary>
    SortType _sortType
    {
        get
        {
            if (Game.runeTutorialMode)
                return SortType.NEW_GET;

            SortType sortType = (SortType)Game.runtimeData.currentSortingType.team;
            return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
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

    List<SortType> _availableSortType = new List<SortType>()
    {
        SortType.NEW_GET,
        SortType.FAVOUR,
        SortType.ATTRIBUTE,
        SortType.HP,
        SortType.ATTACK,
        SortType.RECOVER,
        SortType.RACE,
        SortType.SIZE,
        SortType.RARITY
    };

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

    /// <summary>
    /// Returns null without lobby logic, but _teamSize, _nOfSlots and the other room-based
    /// properties dereference the result directly, so they need an active room.
    /// </summary>
    public MPWaitingRoom GetCurrentRoom()
    {
        if (MPLobbyLogic.GetInstance() != null)
            return MPLobbyLogic.GetInstance().GetCurrentRoom();

        return null;
    }

    /// <summary>
    /// Looks the player up only while the cache is empty and a room exists; after that, the cached
    /// player is returned without checking the room again.
    /// </summary>
    public MPRoomPlayer GetSelf()
    {
        if (self == null && MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
            self = MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerByUid(Game.runtimeData.user.uid);

        return self;
    }
    #endregion

    #region Coop Property
    Team _currentTeam
    {
        get
        {
            return MultiPlay_Lobby_View_Data.GetInstance().coopTeam;
        }
        set
        {
            MultiPlay_Lobby_View_Data.GetInstance().coopTeam = value;
        }
    }
    Helper _helper
    {
        get
        {
            return MultiPlay_Lobby_View_Data.GetInstance().coopHelper;
        }
        set
        {
            MultiPlay_Lobby_View_Data.GetInstance().coopHelper = value;
        }
    }

    /// <summary>
    /// The user's total team cost is split evenly by room size with integer division; for example,
    /// a teamSize of 100 in a 3-player room gives 33.
    /// </summary>
    int _teamSize
    {
        get
        {
            return Game.runtimeData.user.teamSize / GetCurrentRoom().maxPlayers;
        }
    }

    int _nOfPlayers
    {
        get
        {
            return GetCurrentRoom().maxPlayers;
        }
    }
    /// <summary>
    /// Slots per player: 6 / 2 gives 3, and 6 / 3 gives 2.
    /// </summary>
    int _nOfSlots
    {
        get
        {
            return 6 / GetCurrentRoom().maxPlayers;
        }
    }

    bool isInvolveLeader
    {
        get
        {
            // if leader
            if (GetSelf().coopPlayerIndex == 0)
                return true;

            // else
            return false;
        }
    }

    /// <summary>
    /// True for the player whose coopPlayerIndex equals maxPlayers, which in both slot layouts is
    /// the owner of helper slot 5 (player 2 of 2, player 3 of 3).
    /// </summary>
    bool isInvolveHelper
    {
        get
        {
            // if helper
            if (GetSelf().coopPlayerIndex == GetCurrentRoom().maxPlayers)
                return true;

            // else
            return false;
        }
    }

    private void SetupSelectedViewUI()
    {
        // Two players get three slots each, three players get two each, and any other count falls
        // back to the two-player layout.
        switch (_nOfPlayers)
        {
            case 2:
                _playerMonsterIndex = new int[] { 1, 1, 1, 2, 2, 2 };
                break;
            case 3:
                _playerMonsterIndex = new int[] { 1, 1, 2, 2, 3, 3 };
                break;
            default:
                _playerMonsterIndex = new int[] { 1, 1, 1, 2, 2, 2 };
                break;
        }

        // Selected cards of this player
        int[] newSelectedIds = new int[_nOfSlots];
        // Other players fill the array from the front; the helper owner fills it from the back.
        // For example, with 2 players, player 2 writes slot 3 to index 2, slot 4 to index 1 and
        // the helper to index 0.
        int j = 0;
        int d = 1;
        if (isInvolveHelper)
        {
            j = _nOfSlots - 1;
            d = -1;
        }

        // Only the five team card slots are scanned here, and a missing card is stored as 0, which
        // the rest of this class treats as empty.
        for (int i = 0; i < 5; i++)
        {
            if (GetSelf().coopPlayerIndex == _playerMonsterIndex[i])
            {
                if (_currentTeam.cards[i] == null)
                    newSelectedIds[j] = 0;
                else
                    newSelectedIds[j] = _currentTeam.cards[i].cardId;

                j += d;
            }
        }
        // Slot 5 is read from the shared helper, not from the team's cards.
        if (GetSelf().coopPlayerIndex == _playerMonsterIndex[5])
        {
            if (_helper == null || _helper.helperCard == null)
                newSelectedIds[j] = 0;
            else
                newSelectedIds[j] = _helper.helperCard.cardId;

            j += d;
        }

        // Hide unused footer slots
        for (int i = _nOfSlots; i < footerPanel.cardIcons_T.Length; i++)
        {
            footerPanel.cardIcons_T[i].gameObject.SetActive(false);
        }

        // The new grid holds exactly _nOfSlots ids, and canUnselectSelectedItems is false.
        Game.runtimeData.selectionGridView = new SelectionGridView(
            isMultiselect: true,
            maxNumberSelectable: _nOfSlots,
            canUnselectSelectedItems: false,
            selectedIds: newSelectedIds,
            orginalView: null
        );
    }
    #endregion

    #region IView implementation
    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        // title
        _titleName = Locale.t("MENU_32");
        _rightBtnName = Locale.t("MENU_150");
        // data is dereferenced here, so callers must pass view data even though the parameter
        // defaults to null.
        _backViewIndex = data.backViewIndex;
        // Builds the selection that WillEnter and OnEnterDidFinish later read.
        SetupSelectedViewUI();

        _scrollAreaRect = new UnityEngine.Rect(15, 260, 625, 490);

        overCost_Text = Common.ColorText(Locale.t("LABEL_141"), new UnityEngine.Color(1.0f, 0.2f, 0.2f, 1.0f));

        if (fgf.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM)
        {
            viewObject = fgf.paramObject<WorldMap_PlayConfirm_View.MyViewObject>(WorldMap_PlayConfirm_View.PVEDATAKEY);
            if (viewObject != null)
            {
                viewType = ViewType.GUILD;
            }
        }

        footerPanel.title_TC.Text = Locale.t("LABEL_446");
        footerPanel.button.SetUp(Locale.t("LABEL_OK"));
        // In lobby, rank-lobby and guild PVE flows, confirming when every selected id is 0 shows a
        // dialog and stays on this view; other flows confirm directly.
        footerPanel.button.onTap = () =>
        {
            if (fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY
                || fgf.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY
                || (fgf.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM && viewObject != null))
            {
                int cardCount = 0;
                // Counts only ids above 0; empty slots holding 0 are skipped.
                for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
                {
                    if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
                    {
                        cardCount++;
                    }
                }

                if (cardCount < 1)
                {
                    DialogBuilder db = new DialogBuilder();
                    db.SetMessage(Locale.t("DIALOG_20"));
                    db.AddButton(Locale.t("LABEL_OK"), null);
                    db.Show();

                    return;
                }
            }

            SetTeamConfirm();
        };

        // Enable Multiplay View
        if (fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY 
            || fgf.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
        {
            viewType = ViewType.MULTIPLAY;

            // Turn off side menu
            haveRightButton = false;
            noFooter = true;

            if (fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY)
                MultiPlay_Lobby_View_Data.GetInstance().RegisterViewListener(this);
        }
    }

    public override bool ShouldEnterScene()
    {
        // Hides the share button before the base class decides whether to enter.
        SetHeader();

        return base.ShouldEnterScene();
    }

    public void SetHeader()
    {
        MenuLayerMultiPlayHeader.SetShareButton(false);
    }

    public override void WillEnter()
    {
        // Load title bar
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new UnityEngine.Vector3(-250, (fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || fgf.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY) ? -80 : -85, -30));

        _UpdateSelection();
        base.WillEnter();
    }

    /// <summary>
    /// Adds the size of each selected card with an id above 0. For example, sizes 12 and 20 with a
    /// _teamSize of 50 show "32/50".
    /// </summary>
    private void refreshTeamSize()
    {
        totalCost = 0;
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
                totalCost += Game.runtimeData.user.inventory.GetCard((Game.runtimeData.selectionGridView.selectedIds[i])).size;
        }
        _titleSize.Setup(totalCost + "/" + _teamSize, "teamIcon");
    }

    private bool teamHasCards()
    {
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Maps a card id to the normalized scroll position of its grid row, and is rebuilt every time
    /// the list is created.
    /// </summary>
    public Dictionary<int, float> itemPositionMap = new Dictionary<int, float>();
    protected override List<DataCardIcon> _CreateDataCardList()
    {
        itemPositionMap = new Dictionary<int, float>();

        var allCards = new List<DataCardIcon>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // Sorting happens before filtering is read, so the row positions below follow the
        // displayed order.
        Game.SortInventory(_sortType, SortCardsFor.SET_TEAM, false);

        int _currentIndex = 0;
        foreach (Card card in Game.GetFilteredInventory())
        {
            // Five cards per row, so the 8th card (index 7) falls in row 1 at 1 ×
            // NORMALIZED_GRID_SPACING; Dictionary.Add throws if a card id appears twice.
            int x = UnityEngine.Mathf.FloorToInt(_currentIndex / 5.0f);
            _currentIndex++;
            itemPositionMap.Add(card.cardId, x * Common.NORMALIZED_GRID_SPACING);

            allCards.Add(new DataCardIcon(card));
        }

        return allCards;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab);
    }

    /// <summary>
    /// The first footer position shows "L" for the leader or the helper owner; every other position
    /// shows its 1-based number.
    /// </summary>
    private string GetTopText(int index)
    {
        if ((isInvolveLeader && (index == 0)) || (isInvolveHelper && (index == 0)) )
            return "L";
        else
            return (string.Empty + (index+1));
    }

    /// <summary>
    /// Cases are checked in order: selected cards are dimmed and labelled; cards that would push
    /// the cost past _teamSize are shown transparent with the over-cost text and can't be picked;
    /// once the selection is full, the rest are locked; otherwise the card is normal. For example,
    /// _teamSize 50, totalCost 32 and size 20 give -2, so the card is blocked.
    /// </summary>
    void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;

        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            // Checked first, so a selected card is never flagged over cost even though its size is
            // already in totalCost.
            if (Game.runtimeData.selectionGridView.selectedIds.Contains(data.card.cardId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                int index = Common.GetIndexOf(Game.runtimeData.selectionGridView.selectedIds, data.card.cardId);
                prefab.addOn.selected_GO.SetActive(true);
                prefab.addOn.topText_TC.gameObject.SetActive(true);
                prefab.addOn.topText_TC.Text = GetTopText(index);
                prefab.Dim(true);
                prefab.canSelect = true;
            }
            else if ((_teamSize - totalCost - data.card.size) < 0)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.Text = overCost_Text;
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Transparent(true);
                prefab.canSelect = false;
            }
            else if (Game.runtimeData.selectionGridView.isSelectedAll)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Transparent(true);
                prefab.canSelect = false;
            }
            else
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Dim(false);
                prefab.canSelect = true;
            }
        }
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();

        if (Game.runeTutorialMode)
        {
            SetupRuneTutorial();
        }

        // Runs after the tutorial setup so the cost and footer match the current selection once
        // the view has entered.
        _UpdateSelection();
    }

    #region IMPViewListener implementation
    /// <summary>
    /// Every listener callback below is empty, so the registration made in Setup causes no effect
    /// in this class.
    /// </summary>
    public void OnPlayerListUpdated(MPWaitingRoom room) { }
    public void OnChatMessageReceived(int fromUid, string fromName, string message) { }

    public void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "") { }
    public void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady) { }

    public void OnJoinedWaitingRoom(MPWaitingRoom room) { }

    public void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player) { }
    public void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player) { }
    public void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master) { }
    public void OnCoopTeamUpdate(MPWaitingRoom room, MPRoomPlayer master) { }
    public void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player) { }
    public void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player) { }

    public void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message) { }

    public void OnLocalPlayerDisconnected(MPWaitingRoom room) { }
    public void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player) { }
    public void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties) { }
    public void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player) { }

    public void OnAllPlayersStatusReceived(MPWaitingRoom room) { }
    public void OnStartGameplayReceived(MPWaitingRoom room) { }

    public void OnLaunchGame(MPWaitingRoom room) { }
    public void OnLaunchGameFailed(MPGame.FailReason reason, object errorMessage) { }
    #endregion

    public override bool ShouldExitScene()
    {
        return base.ShouldExitScene();
    }

    /// <summary>
    /// Recomputes the cost, blocks the right button while no card is chosen, and reloads the
    /// footer. The helper owner gets _nOfSlots icons with the third argument true; other players
    /// get 5 icons with it false.
    /// </summary>
    void _UpdateSelection()
    {
        refreshTeamSize();

        if (menuBtn_R != null)
        {
            if (teamHasCards())
                menuBtn_R.IsBlocked = false;
            else
                menuBtn_R.IsBlocked = true;
        }

        if (GetSelf().coopPlayerIndex != GetCurrentRoom().maxPlayers)
        {
            footerPanel.Reload(Game.runtimeData.selectionGridView.selectedIds,
                (index) => _OnFooterItemTap(index), 
                false,
                5);
        }
        else
        {
            footerPanel.Reload(Game.runtimeData.selectionGridView.selectedIds, 
                (index) => _OnFooterItemTap(index), 
                true,
                _nOfSlots);
        }   

    }

    /// <summary>
    /// Taps before this time are ignored, so a new scroll can't start while the previous one is
    /// still running.
    /// </summary>
    DateTime nextResponseTime = new DateTime();
    void _OnFooterItemTap(int index)
    {

        int cardId = Game.runtimeData.selectionGridView.selectedIds[index];
        if (isInvolveHelper)
        {
            // The helper owner's array is reversed, so tap indexes are mirrored; with 3 slots,
            // tapping index 0 reads selectedIds[2].
            cardId = Game.runtimeData.selectionGridView.selectedIds[_nOfSlots - index - 1];
        }

        if (DateTime.UtcNow > nextResponseTime)
        {
            // An id of 0, or a card missing from the current filtered list, has no position and
            // plays the block sound instead.
            if (itemPositionMap.ContainsKey(cardId))
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                var grid = gridPrefab;

                // Scrolls to the card's row, then plays the grow effect on the matching visible
                // item; the returned travel time in seconds sets the next allowed tap.
                float travelingTime = grid.GoToPosition(itemPositionMap[cardId],
                    () => {
                        var gridItems = gridPrefab.GetItems();
                        gridItems.ForEach((option) => {
                            if (((DataCardIcon)option.data) != null
                                && ((DataCardIcon)option.data).card != null
                                && ((DataCardIcon)option.data).card.cardId == cardId)
                            {
                                var cardIcon = ((GridViewDataCardIcon)(object)option).cardIcon;
                                if (cardIcon != null)
                                    cardIcon.PlayBackgroundGrow();
                            }
                        });
                    }
                );

                nextResponseTime = DateTime.UtcNow.AddSeconds(travelingTime);
            } else
            {
                AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
            }
        }
    }

    /// <summary>
    /// Only inventory cards are handled. After the selection changes, the cost and footer are
    /// refreshed. A card that can no longer be picked opens its popup; otherwise every visible item
    /// is re-evaluated, because the new total cost changes which cards fit.
    /// </summary>
    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        System.Action onCompleteBlock = () =>
        {
            var availGridItems = gridPrefab.GetAvailableItems();
            foreach (var item in availGridItems)
            {
                var subData = (DataCardIcon)item.Key;
                var subPrefab = (GridViewDataCardIcon)(object)item.Value;

                _InitItemState(subData, subPrefab);
            }
        };

        switch (data.type)
        {
            case DataCardIcon.Type.INVENTORY_CARD:
                _UpdateSelection();

                if (!prefab.canSelect)
                {
                    CardViewController.PopUp(data.card, prefab, () => { }, null);
                }
                else
                {
                    onCompleteBlock();
                }
                break;
        }
    }

    public View.ViewData SaveTeamToViewdata()
    {
        // Walks the slots the same way SetupSelectedViewUI did, so each selected id goes back to
        // the slot it was loaded from.
        int j = 0;
        int d = 1;
        if (isInvolveHelper)
        {
            j = _nOfSlots - 1;
            d = -1;
        }

        for (int i = 0; i < 5; i++)
        {
            if (GetSelf().coopPlayerIndex == _playerMonsterIndex[i])
            {
                if (Game.runtimeData.selectionGridView.selectedIds[j] >= 0)
                    _currentTeam.cards[i] = Game.runtimeData.user.inventory.GetCard((Game.runtimeData.selectionGridView.selectedIds[j]));
                else
                    _currentTeam.cards[i] = null;

                j += d;
            }
        }
        // The helper slot gets a fresh Helper object instead of changing the shared one.
        if (GetSelf().coopPlayerIndex == _playerMonsterIndex[5])
        {
            if (Game.runtimeData.selectionGridView.selectedIds[j] >= 0)
            {
                _helper = new Helper();
                _helper.helperCard = Game.runtimeData.user.inventory.GetCard((Game.runtimeData.selectionGridView.selectedIds[j]));
            }
            else
                _helper = null;

            j += d;
        }

        // When the guild PVE view object is present, fgf is returned instead of an empty ViewData.
        View.ViewData viewDataFromOptionView = new View.ViewData();
        if (viewObject != null)
            viewDataFromOptionView = fgf;
        
        return viewDataFromOptionView;
    }

    public void SetTeamConfirm()
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        // Saving comes before the switch so the target view reads the updated shared team and
        // helper.
        SaveTeamToViewdata();
        ViewController.SwitchView(
            (_backViewIndex == 0)
            ? ViewIndex.MULTIPLAY_LOBBY
            : _backViewIndex
            , viewData
        );
    }

    public override void RightPressed()
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        SaveTeamToViewdata();
        // Saves first so the rune selection view sees the current picks.
        ViewController.SwitchView(ViewIndex.RUNES_SELECTION_MULTI, viewData);
        base.RightPressed();
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    /// <summary>
    /// Does not save, so the shared coop team and helper keep the values they had before this view
    /// opened.
    /// </summary>
    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        View.ViewData viewDataFromTeamView = new View.ViewData();
        if (viewObject != null)
            viewDataFromTeamView = fgf;

        viewDataFromTeamView.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        ViewController.SwitchView(
              (_backViewIndex == 0)
            ? ViewIndex.MULTIPLAY_LOBBY
            : _backViewIndex
            , viewDataFromTeamView
        );
    }

    public override void OnInOut(float offset)
    {
        // Fades the outer background's alpha along with the view's transition offset.
        this.outerBackground_Sprite.color = new UnityEngine.Color(1.0f, 1.0f, 1.0f, offset);
        base.OnInOut(offset);
    }
    #endregion


    #region rune tutorial
    public void SetupRuneTutorial()
    {
        // Acts only on PHASE1_SET_MEMBER_RUNE: it points an arrow and a mask at the confirm area,
        // removes both when the view switches, and advances the tutorial.
        switch (RuneTutorialController.currentStep)
        {
            // multiplay select team 
            case RuneTutorialController.Step.PHASE1_SET_MEMBER_RUNE:
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new UnityEngine.Vector3(550, -750, -200), Arrow.direction.DOWN);
                Arrow.instance.PlayAnimation();
                Common.CreateGameMenuMask(new UnityEngine.Rect(440, 735, 200, 90));

                onSwitchingView += () =>
                {
                    MenuLayer.KillTutorMask();
                    ViewController.waiting = false;

                    if (Arrow.instance != null)
                        Arrow.instance.Kill();
                };

                RuneTutorialController.Continue();
                break;
        }
    }
    #endregion
}
