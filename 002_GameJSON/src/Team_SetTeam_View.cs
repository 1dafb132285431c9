/*
 * Edits a five-slot card team drawn from the user's inventory, tracking the selected cards' total
 * size against the user's team size and showing each slot's rune in a footer. Setup seeds the
 * shared Game.runtimeData.selectionGridView with the temporary team's card ids, using -1 for empty
 * slots. WillEnter builds the matching rune ids, and _UpdateSelection then recomputes cost, the
 * right button's block state and the footer after each change. _InitItemState decides for each
 * grid cell whether it is selected, over cost, blocked because the team is full, or free.
 * SaveTeamToViewdata writes the slots back into the temporary team before the view switches back,
 * or on to rune selection. TeamSlot pairs a slot index with either a card or a rune.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using TOS;

public class Team_SetTeam_View : Inventory_Selection_View, IMPViewListener, IMPWaitingRoomListener
{
    /// <summary>
    /// Setup reads this key with paramInt, turns the number into a string and parses that string to
    /// a bool through MParser.
    /// </summary>
    public const string KEY_IMPORT_TEAM = "KEY_IMPORT_TEAM";

    private List<Team> _temporaryTeams;
    private Team _temporaryTeam;
	private ViewIndex _backViewIndex;
    private WorldMap_PlayConfirm_View.MyViewObject viewObject;
    /// <summary>
    /// Static, so the flag outlives this instance; SaveTeamToViewdata reads it through the class
    /// name.
    /// </summary>
    public static bool isImportTeam = false;

    /// <summary>
    /// Holds one rune id per slot, with -1 for no rune. WillEnter builds it, and refreshTeamRune
    /// resets a slot to -1 once its card slot is empty.
    /// </summary>
    private int[] selectedRuneIds;

    /// <summary>
    /// Static scroll position shared by every instance through SetStoredPosition and
    /// GetStoredPosition.
    /// </summary>
    private static float _storedPosition = 0;
    /// <summary>
    /// Sum of the sizes of the selected cards; _InitItemState reads it, so refreshTeamSize must run
    /// before items are re-initialised.
    /// </summary>
    private int totalCost = 0;

    public Inventory_MultiSelection_FooterPanel footerPanel;
    public tk2dSlicedSprite outerBackground_Sprite;

    /// <summary>
    /// The order matters: the first entry, NEW_GET, is the fallback when the stored sort type is
    /// not in this list.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType> ()
    {
        SortType.NEW_GET, SortType.FAVOUR, SortType.ATTRIBUTE, SortType.HP, SortType.ATTACK, SortType.RECOVER, SortType.RACE, SortType.SIZE, SortType.RARITY
    };

    private string overCost_Text = string.Empty;

    /// <summary>
    /// Maps a card id to the scroll offset of its grid row; _CreateDataCardList fills it and
    /// _OnFooterItemTap reads it.
    /// </summary>
    public Dictionary<int, float> itemPositionMap = new Dictionary<int, float>();
    /// <summary>
    /// Footer taps are ignored until this UTC time, which is set to the end of the last scroll
    /// animation.
    /// </summary>
    private DateTime nextResponseTime = new DateTime();
    private float footerXBuffer = Common.SETTEAM_FOOTER_BUFFER_Y;
    private float footerBGXBuffer = Common.SETTEAM_FOOTER_BG_BUFFER_Y;

    public override void SetStoredPosition(float i) {
        _storedPosition = i;
    }
    public override float GetStoredPosition () {
        return _storedPosition;
    }

    /// <summary>
    /// Tutorial mode always forces NEW_GET. Otherwise the team sort stored in runtime data is used
    /// if it is in _availableSortType, else NEW_GET. The setter writes back to runtime data, so the
    /// choice carries over to later visits.
    /// </summary>
    private SortType _sortType
    {
        get
        {
            if (Game.runeTutorialMode)
                return SortType.NEW_GET;

            SortType storedSortType = (SortType)Game.runtimeData.currentSortingType.team;
            return _availableSortType.Contains(storedSortType) ? storedSortType : _availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.team = (int)value;
        }
    }

    protected override bool _ShowFilter ()
    {
        return true;
    }

    protected override List<SortType> _GetAvailableSortType ()
    {
        return _availableSortType;
    }

    protected override SortType _GetCurrentSortType ()
    {
        return _sortType;
    }

    protected override void _SetAvailableSortType (SortType sortType)
    {
        _sortType = sortType;
    }


	/// <summary>
	/// data is dereferenced before base.Setup, so callers must pass it.
	/// </summary>
	public override void Setup(View.ViewData data = null)
	{
        // Both multiplayer lobbies hide the right button; the lobby block further down sets the
        // other multiplayer flags.
        if ((data.backViewIndex == ViewIndex.MULTIPLAY_LOBBY) || (data.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY))
        {
            this.haveRightButton = false;
        }

        base.Setup(data);
        _titleName = Locale.t("MENU_32");
        _rightBtnName = Locale.t("MENU_150");
		_temporaryTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
		_temporaryTeam = data.paramObject<Team>("KEY_TEMPORARY_TEAM");

        string paramImportTeamValue = data.paramInt(KEY_IMPORT_TEAM).ToString();
        isImportTeam = MParser.ParseToBool(ref paramImportTeamValue);
		_backViewIndex = data.backViewIndex;

        // Slot ids follow slot order, with -1 for an empty slot; for example, cards only in slots
        // 0 and 2 give {id0, -1, id2, -1, -1}.
        int[] selectedIds = new int[5];
        for (int i = 0; i < 5; i++)
        {
            if (_temporaryTeam.cards[i] == null)
            {
                selectedIds[i] = -1;
            }
            else
            {
                selectedIds[i] = _temporaryTeam.cards[i].cardId;
            }
        }

        // The selection state lives in Game.runtimeData, and every method here reads selectedIds
        // from it rather than from a field.
        Game.runtimeData.selectionGridView = new SelectionGridView(true, 5, false, selectedIds);
        _scrollAreaRect = new Rect(15f, 260f, 625f, 490f);

        overCost_Text = Common.ColorText(Locale.t("LABEL_141"), new Color(1f, .2f, .2f, 1f));

        // A play-confirm object reached through fgf switches the view to GUILD. A non-null
        // viewObject also makes SaveTeamToViewdata and BackPressed reuse fgf as the outgoing view
        // data.
        if (this.fgf.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM)
        {
            this.viewObject = this.fgf.paramObject<WorldMap_PlayConfirm_View.MyViewObject>(WorldMap_PlayConfirm_View.PVEDATAKEY);
            if (this.viewObject != null)
            {
                this.viewType = View.ViewType.GUILD;
            }
        }

		this.footerPanel.title_TC.Text = Locale.t("LABEL_446");
		this.footerPanel.button.SetUp(Locale.t("LABEL_OK"));
		// In the lobbies, or in a guild play confirm, at least one slot must hold an id >= 0, or a
		// dialog is shown instead. Every other back view confirms straight away, even with an
		// empty team.
		this.footerPanel.button.onTap = delegate() {
			if (this.fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || this.fgf.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY || (this.fgf.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM && this.viewObject != null))
            {
                int selectedNum = 0;
                for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
                {
                    if (Game.runtimeData.selectionGridView.selectedIds[i] >= 0)
                    {
                        selectedNum++;
                    }
                }
                if (selectedNum < 1)
                {
                    DialogBuilder builder = new DialogBuilder();
                    builder.SetMessage(Locale.t("DIALOG_20"));
                    builder.AddButton(Locale.t("LABEL_OK"));
                    builder.Show();
                }
                else
                {
                    SetTeamConfirm();
                }
            }
            else
            {
                SetTeamConfirm();
            }
		};

        // Only MULTIPLAY_LOBBY registers as a listener, and ShouldExitScene unregisters under the
        // same condition.
        if ((this.fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY) || (this.fgf.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY))
        {
            this.viewType = View.ViewType.MULTIPLAY;
            this.haveRightButton = false;
            this.noFooter = true;
            if (this.fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY)
            {
                MultiPlay_Lobby_View_Data.GetInstance().RegisterViewListener(this);
            }
        }
	}

    public override void WillEnter()
    {
        // The title-bar size widget sits at y -80 in the lobbies and -85 elsewhere.
        this._titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250, (((this.fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY) || (this.fgf.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)) ? -80 : -85), -30));

        selectedRuneIds = new int[5];
        for (int i = 0; i < 5; i++)
        {
            if (_temporaryTeam.runes[i] == null)
            {
                selectedRuneIds[i] = -1;
            }
            else
            {
                selectedRuneIds[i] = _temporaryTeam.runes[i].runeId;
            }
        }
        // Runs before base.WillEnter so that the cost and footer are ready when the view appears.
        _UpdateSelection();

        base.WillEnter();
    }

    /// <summary>
    /// Only ids greater than zero count toward the total. For example, selected cards of size 10
    /// and 12 with a team size of 50 show "22/50".
    /// </summary>
    private void refreshTeamSize()
    {
        totalCost = 0;
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
            {
                totalCost += Game.runtimeData.user.inventory.GetCard(Game.runtimeData.selectionGridView.selectedIds[i]).size;
            }
        }

        _titleSize.Setup(totalCost + "/" + Game.runtimeData.user.teamSize, "teamIcon");
    }

    /// <summary>
    /// Returns true on the first slot whose id is greater than zero.
    /// </summary>
    private bool teamHasCards()
    {
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the rune only for slots whose card id is &lt;= 0; runes on filled slots are kept.
    /// </summary>
    private void refreshTeamRune()
    {
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] <= 0)
            {
                selectedRuneIds[i] = -1;
            }
        }
    }

	/// <summary>
	/// Rebuilds the position map on each call. A card's row is floor(count / 5), so the seventh
	/// card (count 6) gets 1 × NORMALIZED_GRID_SPACING. Dictionary.Add throws if the same card id
	/// comes up twice.
	/// </summary>
	protected override List<DataCardIcon> _CreateDataCardList ()
	{
        itemPositionMap = new Dictionary<int, float>();
        List<DataCardIcon> dataList = new List<DataCardIcon>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(this._sortType));
        Game.SortInventory(this._sortType, SortCardsFor.SET_TEAM);

        int count = 0;
        foreach (Card card in Game.GetFilteredInventory()){
            int multiplier = Mathf.FloorToInt(count / 5f);
            itemPositionMap.Add(card.cardId, multiplier * Common.NORMALIZED_GRID_SPACING);
            count++;
            dataList.Add(new DataCardIcon(card));
        }
        return dataList;
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		base.OnItemInit(data, prefab);
        _InitItemState(data, prefab);
	}

    /// <summary>
    /// Each cell starts as enabled and selectable, and the branches below then narrow it.
    /// </summary>
    private void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;

        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            // Selected cards show their slot: "L" for slot 0, otherwise 2 to 5. They are dimmed
            // but still selectable.
            if (Game.runtimeData.selectionGridView.selectedIds.Contains(data.card.cardId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                var slotIndex = Common.GetIndexOf(Game.runtimeData.selectionGridView.selectedIds, data.card.cardId);
                prefab.addOn.selected_GO.SetActive(true);
                prefab.addOn.topText_TC.gameObject.SetActive(true);
                prefab.addOn.topText_TC.Text = slotIndex == 0 ? "L" : ("" + (slotIndex + 1));
                prefab.Dim(true);
                prefab.canSelect = true;
            }
            else
            {
                // Over-cost test, for example team size 100, total cost 90 and card size 12 give
                // -2, so the card turns transparent, shows the red over-cost text and cannot be
                // picked.
                if (Game.runtimeData.user.teamSize - totalCost - data.card.size < 0)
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
    }

    #region View
    public override float OnEnter()
    {
        // Moves the footer's parent to the safe-area bottom y and keeps its x and z.
        footerPanel.gameObject.transform.parent.position = new Vector3(footerPanel.gameObject.transform.parent.position.x, Common.SCREEN_SAFE_AREA_BOTTOM, footerPanel.gameObject.transform.parent.position.z);
        return base.OnEnter();
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();

        // The tutorial arrow and mask are set up only after the base entry finishes, and the
        // selection is refreshed after that.
        if (Game.runeTutorialMode)
            SetupRuneTutorial();

        _UpdateSelection();
    }

    #region WaitingRoom
    /// <summary>
    /// The waiting-room callbacks exist only to satisfy the listener interface and do nothing.
    /// </summary>
    public void OnPlayerListUpdated(MPWaitingRoom room)
    {
    }

    public void OnChatMessageReceived(int fromUid, string fromName, string message)
    {
    }

    public void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message="")
    {
    }

    public void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady)
    {
    }

    public void OnJoinedWaitingRoom(MPWaitingRoom room)
    {
    }

    public void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player)
    {
    }

    public void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player)
    {
    }

    public void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master)
    {
    }

    public void OnCoopTeamUpdate(MPWaitingRoom room, MPRoomPlayer master)
    {
    }

    public void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player)
    {
    }

    public void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player)
    {
    }

    public void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message)
    {
    }

    public void OnLocalPlayerDisconnected(MPWaitingRoom room)
    {
    }

    public void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player)
    {
    }

    public void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties)
    {
    }

    public void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player)
    {
    }

    public void OnAllPlayersStatusReceived(MPWaitingRoom room)
    {
    }

    public void OnStartGameplayReceived(MPWaitingRoom room)
    {
    }

    public void OnLaunchGame(MPWaitingRoom room)
    {
    }

    public void OnLaunchGameFailed(MPGame.FailReason reason, object errorMessage)
    {
    }
    #endregion

    public override bool ShouldExitScene()
    {
        // Mirrors the registration made in Setup for MULTIPLAY_LOBBY.
        if (this.fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY)
        {
            MultiPlay_Lobby_View_Data.GetInstance().UnregisterViewListener(this);
        }

        return base.ShouldExitScene();
    }
    #endregion

    /// <summary>
    /// Order matters here. Cost is recomputed first, the right button is blocked when no id is
    /// greater than zero, and runes are cleared for empty slots before the footer reloads cards and
    /// runes.
    /// </summary>
    protected void _UpdateSelection()
    {
        refreshTeamSize();

        if (menuBtn_R != null)
        {
            if (teamHasCards())
            {
                menuBtn_R.IsBlocked = false;
            }
            else
            {
                menuBtn_R.IsBlocked = true;
            }
        }
        refreshTeamRune();
        footerPanel.Reload(Game.runtimeData.selectionGridView.selectedIds, this._OnFooterItemTap, false);
        footerPanel.ReloadRunes(selectedRuneIds);
    }

    /// <summary>
    /// An empty slot (-1) is not in itemPositionMap and plays the block sound. A card scrolls the
    /// grid to its row, then grows the background of that card's icon. The wait time returned by
    /// GoToPosition holds off further taps.
    /// </summary>
    private void _OnFooterItemTap (int index)
    {
        int cardId = Game.runtimeData.selectionGridView.selectedIds[index];
        if (DateTime.UtcNow > nextResponseTime)
        {
            if (itemPositionMap.ContainsKey(cardId))
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                float secondsWait = gridPrefab.GoToPosition(itemPositionMap[cardId], () => 
                    {
                        gridPrefab.GetItems().ForEach(delegate(GridOption option)
                        {
                            if (option.data != null && ((DataCardIcon)option.data).card != null && ((DataCardIcon)option.data).card.cardId == cardId)
                            {
                                var cardIcon = ((GridViewDataCardIcon)option).cardIcon;
                                if (cardIcon != null)
                                {
                                    cardIcon.PlayBackgroundGrow();
                                }
                            }
                        });
                    });
                nextResponseTime = DateTime.UtcNow.AddSeconds(secondsWait);
            }
            else
            {
                AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
            }
        }
    }

    protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab)
    {
        switch (data.type)
        {
            case DataCardIcon.Type.INVENTORY_CARD:
            {
                // The selection is refreshed first, so that totalCost and isSelectedAll are
                // current for the checks below.
                _UpdateSelection();

                // A card that cannot be selected opens its detail popup instead, with an empty
                // close callback.
                if (!prefab.canSelect)
                {
                    CardViewController.PopUp(
                        data.card, 
                        prefab,
                        delegate
                        {
                        }
                    );
                    return;
                }

                // Every available cell is re-initialised, because one change can make other cards
                // become over cost or full, or become free again.
                Dictionary<object, GridOption> availables = gridPrefab.GetAvailableItems();
                foreach (KeyValuePair<object, GridOption> kvp in availables)
                {
                    DataCardIcon tempData = (DataCardIcon) kvp.Key;
                    GridViewDataCardIcon tempPrefab =(GridViewDataCardIcon) kvp.Value;
                    _InitItemState(tempData, tempPrefab);
                }
            }
            break;
            default: break;
        }
    }

    /// <summary>
    /// Cards are written back slot by slot: an id &gt;= 0 is looked up in the inventory, and any
    /// other value becomes null. Runes with an id &lt;= 0 are nulled, and the rest are left as the
    /// team already had them.
    /// </summary>
    public View.ViewData SaveTeamToViewdata()
    {
        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
            if (Game.runtimeData.selectionGridView.selectedIds[i] >= 0)
            {
                _temporaryTeam.cards[i] = Game.runtimeData.user.inventory.GetCard(Game.runtimeData.selectionGridView.selectedIds[i]);
            }
            else
            {
                _temporaryTeam.cards[i] = null;
            }

        }

        for (int i = 0; i < selectedRuneIds.Length; i++)
        {
            if (selectedRuneIds[i] <= 0)
            {
                _temporaryTeam.runes[i] = null;
            }
        }

        View.ViewData viewData = new View.ViewData();
        if (this.viewObject != null)
	        viewData = fgf;

        // In import mode the edited team is appended to the temporary list, which becomes the
        // user's teams, and its index becomes the current and stored UI team index.
        if (Team_SetTeam_View.isImportTeam)
        {
            _temporaryTeams.Add(_temporaryTeam);
            Game.runtimeData.user.teams = _temporaryTeams.ToArray();
            Game.runtimeData.uiTeamIndex = _temporaryTeam.index;
            Game.runtimeData.storedUiTeamIndex = _temporaryTeam.index;
        }

        viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        viewData.setParamObject("KEY_TEMPORARY_TEAM", _temporaryTeam);
        return viewData;
    }

    #region Set Team Confirm
    public void SetTeamConfirm() 
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        SaveTeamToViewdata();
		// PREFERENCES_SETTING returns to PREFERENCES_MAINMENU; every other back view is returned
		// to directly.
		ViewController.SwitchView(_backViewIndex == ViewIndex.PREFERENCES_SETTING ? ViewIndex.PREFERENCES_MAINMENU : _backViewIndex, viewData);
    }
    #endregion


    public override void RightPressed()
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        // Saves first, so that the rune selection view receives the current cards.
        SaveTeamToViewdata();
        ViewController.SwitchView(ViewIndex.RUNES_SELECTION_MULTI, this.viewData);
        base.RightPressed();
    }

    protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    /// <summary>
    /// Only the temporary team list is passed back, so slot edits made here are not written into
    /// the team.
    /// </summary>
    public override void BackPressed() 
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        View.ViewData viewData = new View.ViewData();
        if (this.viewObject != null)
	        viewData = fgf;
        viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        ViewController.SwitchView(_backViewIndex == ViewIndex.PREFERENCES_SETTING ? ViewIndex.PREFERENCES_MAINMENU : _backViewIndex, viewData);
    }

    public override void OnInOut(float offset)
    {
        // The transition offset is used as the alpha of the outer background.
        outerBackground_Sprite.color = new Color(1, 1, 1, offset);
        base.OnInOut(offset);
    }

    #region Rune Tutorial
    /// <summary>
    /// Acts only on the PHASE1_SET_MEMBER_RUNE step. It points an arrow at the selection area,
    /// masks the rest of the menu, adds cleanup for the view switch and advances the tutorial.
    /// </summary>
    public void SetupRuneTutorial() {
        switch(RuneTutorialController.currentStep)
        {
            case RuneTutorialController.Step.PHASE1_SET_MEMBER_RUNE:
                {
                    Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(550f + Common.RUNE_TUTORIAL_TO_SELECTION_X,
                            -750f + Common.RUNE_TUTORIAL_TO_SELECTION_Y, -200),
                        Arrow.direction.DOWN);
                    Arrow.instance.PlayAnimation();
                    Common.CreateGameMenuMask(
                        new Rect(440f + Common.RUNE_TUTORIAL_TO_SELECTION_X, 735f + Common.RUNE_TUTORIAL_TO_SELECTION_Y, 200, 90), false);

                    // The handler is added with += on each call, and it removes the mask, clears
                    // waiting and kills the arrow when the view switches.
                    onSwitchingView += delegate
                    {
                        MenuLayer.KillTutorMask();
                        ViewController.waiting = false;
                        if (Arrow.instance != null)
                        {
                            Arrow.instance.Kill();
                        }
                    };
                    RuneTutorialController.Continue();
                    break;
                }
        }
    }
    #endregion
}

/// <summary>
/// Each constructor sets only its own flag, so exactly one of isCard and isRune is true, together
/// with its matching field.
/// </summary>
public class TeamSlot {
    public int index;
    public Card card;
    public Rune rune;
    public bool isCard;
    public bool isRune;

    public TeamSlot(int index, Card card) {
        this.index = index;
        this.card = card;
        this.isCard = true;
    }

    public TeamSlot(int index, Rune rune) {
        this.index = index;
        this.rune = rune;
        this.isRune = true;
    }
}
