/*
 * Lets the player assign runes from the inventory to the five slots of a temporary team, either by
 * tapping grid icons or by an auto-fill pass, and then hands the edited team back to the view it
 * came from. The slot contents live in the int array _runeslist (rune ids, -1 for empty) and the
 * active slot lives in selectedIndex. Every tap changes these two first and then calls
 * reloadInventoryView and _UpdateSelection, so grid dimming and the footer are redrawn from them.
 * WillEnter and the tap handlers read _temporaryTeam and _runeslist, which only Setup fills.
 * Auto-fill picks a leader rune through GetLeaderRuneIfNoInstalled and its helpers, then fills
 * every other card's empty slot in autoLoadedWithLeader with a scored search over the cached
 * inventory list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

using TOS;

/// <summary>
/// Registers itself as a lobby view listener only when opened from the regular multiplayer lobby;
/// all the waiting-room callbacks below are empty.
/// </summary>
public class Runes_SetTeam_View : Runes_Selection_View, IMPViewListener, IMPWaitingRoomListener
{
	/// <summary>
	/// The whole team list is only passed through, so the previous view gets it back unchanged;
	/// _temporaryTeam is the one team being edited, and SaveTeamToViewdata overwrites its runes.
	/// </summary>
	private List<Team> _temporaryTeams;
	private Team _temporaryTeam;
	private ViewIndex _backViewIndex;
	/// <summary>
	/// Set only when coming from the play-confirm view with its data present; when non-null, save
	/// and back reuse the incoming view data instead of a fresh one.
	/// </summary>
	private WorldMap_PlayConfirm_View.MyViewObject viewObject;
	/// <summary>
	/// Read by _SortRunesByTeamType and passed to howUsable during auto-fill; it is assigned from
	/// the team just before each auto-fill run.
	/// </summary>
	private Team.TeamType _teamType;
    public Inventory_MultiSelection_FooterPanel footerPanel;
    private int _selectedIndex;
    /// <summary>
    /// Sort choices offered by the filter; a stored sort type that is not in this list falls back
    /// to NEW_GET, the first entry.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType> {
        SortType.NEW_GET,
        SortType.FAVOUR,
        SortType.MODE,
        SortType.ATTRIBUTE,
        SortType.RACE,
        SortType.RARITY,
        SortType.SPECIAL_CRAFT_TYPE
    };

    public tk2dSlicedSprite outerBackground_Sprite;
    /// <summary>
    /// Vertical offsets added to the footer panel and the outer background once in Setup.
    /// </summary>
    private float footerYBuffer = Common.SETTEAM_FOOTER_BUFFER_Y;
    private float footerBGYBuffer = Common.SETTEAM_FOOTER_BG_BUFFER_Y;
    /// <summary>
    /// Maps a rune id to the scroll offset of its grid row; it is rebuilt on every
    /// _CreateDataCardList so footer taps can scroll to a rune.
    /// </summary>
    public Dictionary<int, float> itemPositionMap = new Dictionary<int, float>();

    private List<Rune> _allRunes;
    /// <summary>
    /// Footer taps that would scroll are ignored until this time, which is set to now plus the
    /// scroll delay.
    /// </summary>
    private DateTime nextResponseTime = new DateTime();

    public override void SetStoredPosition(float i) {
		_storedPosition = i;
    }
    public override float GetStoredPosition() {
		return _storedPosition;
    }

	/// <summary>
	/// Static, so the stored scroll position is shared by every instance of this view and survives
	/// the view being rebuilt.
	/// </summary>
	static float _storedPosition = 0;

    private bool isSelectedAll
    {
        get
        {
            // True once the active slot is past the last slot; the selectedIndex setter wraps to 0
            // whenever _runeslist exists and the team has cards, so this holds only when that wrap
            // was skipped.
            if (selectedIndex >= _runeslist.Length) return true;
            return false;
        }
    }

    private SortType _sortType {
        get {
            // In the rune tutorial the order is always NEW_GET, whatever sort type is stored.
            if (Game.runeTutorialMode) {
                return SortType.NEW_GET;
            }

            // The choice is kept as an int in shared runtime data; any value outside
            // _availableSortType maps to its first entry.
            SortType sortingType = (SortType)Game.runtimeData.currentSortingType.runeTeam;
            return _availableSortType.Contains(sortingType) ? sortingType : _availableSortType[0];
        }
        set {
            Game.runtimeData.currentSortingType.runeTeam = (int)value;
        }
    }

    private SortType _lastSortType {
        get {
            SortType sortingType = (SortType)Game.runtimeData.currentSortingType.lastRuneTeam;
            return _availableSortType.Contains(sortingType) ? sortingType : _availableSortType[0];
        }
        set {
            // SKILL is never recorded as the previous sort type, so the stored previous value
            // keeps whatever it held before.
            if (value != SortType.SKILL)
            {
                Game.runtimeData.currentSortingType.lastRuneTeam = (int)value;
            }
        }
    }

    protected override bool _ShowFilter() { return true; }

    protected override List<SortType> _GetAvailableSortType() { return _availableSortType; }

    protected override SortType _GetCurrentSortType() { return _sortType; }

    /// <summary>
    /// The old order is kept as the previous sort type before the new one replaces it;
    /// _CreateDataCardList passes both to SortRuneInventory.
    /// </summary>
    protected override void _SetAvailableSortType(SortType sortType) {
        _lastSortType = _sortType;  // store the beginning sorting type here
        _sortType = sortType;
    }

    public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab) {
        switch (data.type) {
            case DataCardIcon.Type.INVENTORY_RUNES:
                // Only SKILL order reacts here, by showing the skill icon on the tapped tile; the
                // other listed types fall through unchanged.
                switch (_sortType) {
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

                // Selectable tiles go to _SelectCard, and the grid refresh and click sound run
                // only when a rune was written into a slot; tiles blocked by _InitItemState open
                // the rune's detail popup instead.
                if (prefab.canSelect) {
                    if (_SelectCard(data.rune.runeId)) {
                        reloadInventoryView();
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                    }
                }
                else {
                    CardViewController_Rune.PopUp(data.rune, prefab, ()=>{ }, null, null, null);
                }
                break;
            case DataCardIcon.Type.INVENTORY_RUNES_REMOVE:
                // The remove tile writes -1 into the active slot and then advances to the next
                // slot like a normal pick.
                if (_SelectCard(-1)) {
                    AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                }
                break;
        }
        // Runs after both tile types; it refreshes grid and footer unless the tapped rune tile is
        // blocked.
        _MultiSelected(data, prefab);
    }

    /// <summary>
    /// Returns true only when runeId was written into the active slot. Tapping a rune already on
    /// the team clears its slot, makes that slot active and returns false. Example: slots [7, -1,
    /// 9, -1, -1] with active slot 1 and a tap on rune 9 give [7, -1, -1, -1, -1] with active slot
    /// 2, or the next slot after it that holds a card.
    /// </summary>
    private bool _SelectCard(int runeId) {
        if (runeId > 0) {
            for (var i = 0; i < _runeslist.Length; i++) {
                if (_runeslist[i] == runeId) {
                    // this rune is already on the team, so clear the slot now
                    _runeslist[i] = -1;
                    selectedIndex = i;
                    return false;
                }
            }
        }
        // After a write the setter moves on to the next slot that holds a card, wrapping from the
        // last slot back to the first.
        if (selectedIndex < _runeslist.Length) {
            _runeslist[selectedIndex] = runeId;
            selectedIndex = selectedIndex + 1;
        } else {
            return false;
        }
        return true;
    }

    public override void Setup(View.ViewData data = null) {
        base.Setup(data);
        _titleName = Locale.t("MENU_150");
        _rightBtnName = Locale.t("MENU_32");
        // Setup needs non-null data carrying both keys, since _temporaryTeam is read below without
        // a null check.
        _temporaryTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
        _temporaryTeam = data.paramObject<Team>("KEY_TEMPORARY_TEAM");

        _backViewIndex = data.backViewIndex;
        _isMultiSelect = true;

        // From play confirm with its data present, the view type becomes GUILD and viewObject
        // marks the incoming view data for reuse on exit.
        if (_viewData.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM) {
            this.viewObject = _viewData.paramObject<WorldMap_PlayConfirm_View.MyViewObject>(WorldMap_PlayConfirm_View.PVEDATAKEY);
            if (this.viewObject != null) {
                viewType = View.ViewType.GUILD;
            }
        }

        // Copies the team's first five rune entries as ids, with -1 for an empty rune slot.
        _runeslist = new int[5];
        for (var i = 0; i < 5; i++) {
            if (_temporaryTeam.runes[i] == null) {
                _runeslist[i] = -1;
            } else {
                _runeslist[i] = _temporaryTeam.runes[i].runeId;
            }
        }

        // Grid scroll area in screen units: x 15, y 260, width 625, height 490.
        _scrollAreaRect = new Rect(15f, 260f, 625f, 490f);

        footerPanel.title_TC.Text = Locale.t("LABEL_446"); //隊伍
        footerPanel.button.SetUp(Locale.t("LABEL_OK"));
        // The footer button auto-fills while some card lacks a rune, the inventory is not empty, a
        // free usable rune exists and a leader card is set; otherwise it confirms and leaves. A
        // rune already in slot 0 is kept as leader rune, otherwise one is chosen first.
        footerPanel.button.onTap = () => {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            if (isMissingRune() && Game.runtimeData.user.runesInventory.currentCapacity > 0 && !isAllInUse(_runeslist) && _temporaryTeam.cards[0] != null)
            {
                // _teamType has to be refreshed before the auto-fill helpers run, because they
                // sort and score by it.
                _teamType = _temporaryTeam.GetTeamType;
                if (_runeslist[0] > 0)
                {
                    _runeslist = autoLoadedWithLeader(Game.runtimeData.user.runesInventory.GetRune(_runeslist[0]));
                }
                else
                {
                    _runeslist = autoLoadedNoLeader();
                }

                _UpdateSelection();
                reloadInventoryView();
                
            }
            else
            {                
                SetTeamConfirm();
            }

        };

        // Each Setup call adds the buffer to the current local position of the footer and the
        // background.
        footerPanel.gameObject.transform.localPosition = new Vector3(footerPanel.gameObject.transform.localPosition.x, footerPanel.gameObject.transform.localPosition.y + footerYBuffer, footerPanel.gameObject.transform.localPosition.z);
        outerBackground_Sprite.gameObject.transform.localPosition = new Vector3(outerBackground_Sprite.gameObject.transform.localPosition.x, outerBackground_Sprite.gameObject.transform.localPosition.y + footerBGYBuffer, outerBackground_Sprite.gameObject.transform.localPosition.z);

        // Both multiplayer lobbies hide the footer, but only the regular lobby registers this view
        // as listener; ShouldExitScene unregisters it for the same case.
        if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || _viewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY) {
            viewType = View.ViewType.MULTIPLAY;
            noFooter = true;

            if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY) {
                MultiPlay_Lobby_View_Data.GetInstance().RegisterViewListener(this);
            }
        }
    }

    public override void WillEnter() {
        // The capacity badge is placed at Y -80 when opened from either multiplayer lobby and at
        // -85 otherwise.
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250f, _viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || _viewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY ? -80f : -85f, -30f));
        _titleSize.Setup(Game.runtimeData.user.runesInventory.currentCapacity.ToString(), "box", false);

        _UpdateSelection();

        // Card ids for the footer columns, -1 where the team has no card in that slot.
        var carditem = new int[5];
        for (var i = 0; i < 5; i++) {
            if (_temporaryTeam.cards[i] == null) {
                carditem[i] = -1;
            } else {
                carditem[i] = _temporaryTeam.cards[i].cardId;
            }
        }
        // Going through the setter moves the active slot to the first slot that holds a card.
        selectedIndex = 0;
        footerPanel.Reload(carditem, _OnFooterItemTap, false, 5);
        footerPanel.LightUpColumn(selectedIndex);
        base.WillEnter();
    }

    private void refreshTeamSize()
    {
        for (var i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
        {
        }
        // Shows inventory use as current/max next to the team icon.
        _titleSize.Setup(Game.runtimeData.user.runesInventory.currentCapacity + "/" + Game.runtimeData.user.runesInventory.maxCapacity, "teamIcon", false);
    }

    protected override List<DataCardIcon> _CreateDataCardList() {
        // The map is rebuilt together with the list, so its offsets always match the current sort
        // and filter.
        itemPositionMap = new Dictionary<int, float>();

        List<DataCardIcon> dataList = new List<DataCardIcon>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.SET_TEAM, false);

        // Grid index 0 is the remove tile, so runes start at index 1. Row = i / 5 for five tiles
        // per row, and its offset is row * 122: the first rune (i = 1) maps to 0, and the fifth (i
        // = 5) maps to 122.
        var i = 0;
        dataList.Add(new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_REMOVE));
        i++;
        foreach (var rune in Game.GetFilteredRuneInventory())
        {
            int row = Mathf.FloorToInt(i / 5);
            itemPositionMap.Add(rune.runeId, row*122f);
            i++;
            dataList.Add(new DataCardIcon(rune));
        }
        return dataList;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab) {
        // Base setup runs first, and then the selection state overrides dimming and selectability.
        base.OnItemInit(data, prefab);
        _InitItemState(data, prefab);
        prefab.ShowSkillIcon(RuneInventoryFilter.showSkillIcon);
    }

    /// <summary>
    /// Sets dimming, the slot-number badge and canSelect for one tile from _runeslist and the card
    /// in the active slot. Runes already on the team stay selectable, so tapping them clears their
    /// slot. When every slot is passed (isSelectedAll), other runes are dimmed and blocked;
    /// otherwise a rune the active slot's card cannot use is dimmed and blocked.
    /// </summary>
    private void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.enable = true;
        prefab.canSelect = true;
        if (data.type == DataCardIcon.Type.INVENTORY_RUNES)
        {
            // In Use, then need to be lighted up
            if (Extensions.Contains(_runeslist, data.rune.runeId))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(true);
                prefab.addOn.topText_TC.gameObject.SetActive(true);
                // The badge shows the 1-based slot; for example, a rune in slot index 2 shows 3.
                prefab.addOn.topText_TC.Text = (Common.GetIndexOf(_runeslist, data.rune.runeId) + 1) + string.Empty;

                // Dimming of an assigned rune follows the card in the active slot, not the card of
                // the slot the rune sits in, and it never blocks the tap.
                if (data.rune.usable(_temporaryTeam.cards[selectedIndex]))
                {
                    prefab.Dim(false);                    
                }
                else
                {
                    prefab.Dim(true);                   
                }

                prefab.canSelect = true;
            }
            else
            {
                if (isSelectedAll == true)
                {
                    prefab.addOn.midText_TC.gameObject.SetActive(false);
                    prefab.addOn.selected_GO.SetActive(false);
                    prefab.addOn.topText_TC.gameObject.SetActive(false);

                    prefab.Dim(true);
                    prefab.canSelect = false;
                }
                else
                {
                    prefab.addOn.midText_TC.gameObject.SetActive(false);
                    prefab.addOn.selected_GO.SetActive(false);
                    prefab.addOn.topText_TC.gameObject.SetActive(false);

                    prefab.Dim(false);
                    prefab.canSelect = true;

                    // With no card in the active slot, or with the index past the card list, the
                    // rune stays selectable and undimmed.
                    if (selectedIndex < _temporaryTeam.cards.Count && _temporaryTeam.cards[selectedIndex] != null)
                    {
                        if (data.rune.usable(_temporaryTeam.cards[selectedIndex]))
                        {
                            prefab.Dim(false);
                        }
                        else
                        {
                            prefab.Dim(true);
                            prefab.canSelect = false;
                        }
                    }
                }
            }
        }
    }

    public override float OnExit()
    {
        // The skill icon flag is static, so it is reset on exit and does not carry over to the
        // next view.
        RuneInventoryFilter.showSkillIcon = false;

        return base.OnExit();
    }

    public override void OnEnterDidFinish() {
        base.OnEnterDidFinish();
        
        if (Game.runeTutorialMode) {
            SetupRuneTutorial();
        }

        // The footer button label and runes are refreshed after any tutorial setup.
        _UpdateSelection();
    }

    /// <summary>
    /// Waiting-room callbacks required by the interface; none of them changes this view.
    /// </summary>
    public void OnPlayerListUpdated(MPWaitingRoom room) {}
    public void OnChatMessageReceived(int fromUid, string fromName, string message) {}
    public void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "") {}
    public void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady) {}
    public void OnJoinedWaitingRoom(MPWaitingRoom room) {}
    public void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player) {}
    public void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player) {}
    public void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master) {}
    public void OnCoopTeamUpdate(MPWaitingRoom room, MPRoomPlayer player) {}
    public void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player) {}
    public void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player) {}
    public void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message) {}
    public void OnLocalPlayerDisconnected(MPWaitingRoom room) {}
    public void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player) {}
    public void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties) {}
    public void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player) {}
    public void OnAllPlayersStatusReceived(MPWaitingRoom room) {}
    public void OnStartGameplayReceived(MPWaitingRoom room) {}
    public void OnLaunchGame(MPWaitingRoom room) {}
    public void OnLaunchGameFailed(MPGame.FailReason reason, object errorMessage) {}

    public override bool ShouldExitScene() {
        // Mirrors the registration in Setup, which happens only for the regular lobby.
        if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY) {
            MultiPlay_Lobby_View_Data.GetInstance().UnregisterViewListener(this);
        }
        return base.ShouldExitScene();
    }

    private void _UpdateSelection()
    {
        // Same condition as the footer tap handler: the button shows LABEL_858 when a tap would
        // auto-fill and LABEL_OK when it would confirm, so both conditions must change together.
        if (isMissingRune() && Game.runtimeData.user.runesInventory.currentCapacity > 0 && !isAllInUse(_runeslist) && _temporaryTeam.cards[0] != null)
        {
            footerPanel.button.SetUp(Locale.t("LABEL_858"));
        }
        else
        {
            footerPanel.button.SetUp(Locale.t("LABEL_OK"));
        }

        footerPanel.ReloadRunes(_runeslist, _OnFooterItemTap);
    }

    private List<Rune> allRunes
    {
        get
        {
            // Built once from the inventory and cached for the life of the view, so later
            // inventory changes are not seen. _SortRunesByTeamType sorts this list in place, so
            // its order changes after auto-fill runs.
            if (_allRunes == null)
            {
                _allRunes = Game.runtimeData.user.runesInventory.runes.Values.ToList();
            }
            return _allRunes;
        }
    }

	//隊伍中的第幾個符文卡
	private int selectedIndex
	{
		get
		{
			return _selectedIndex;
		}
		set 
		{
			// Wraps to 0 past the last slot, then steps forward over slots whose card is null, so
			// the active slot lands on a card. Example: with cards [A, null, B, null, null],
			// setting 3 goes 3, 4, wraps to 0 and stops at A. The loop stops only at a non-null
			// card and is entered only when haveCards is true.
			_selectedIndex = value;
            if (_runeslist != null && _temporaryTeam.haveCards)
            {
                if (_selectedIndex >= _runeslist.Length)
                    _selectedIndex = 0;
                while (_temporaryTeam.cards[_selectedIndex] == null)
                {
                    _selectedIndex++;
                    if (_selectedIndex >= _runeslist.Length)
                        _selectedIndex = 0;
                }
            }
		}
	}

    private void reloadInventoryView()
    {
        // Re-applies _InitItemState to the grid tiles that currently exist, without rebuilding or
        // resorting the data list.
        Dictionary<object, GridOption> options = gridPrefab.GetAvailableItems();
        foreach (KeyValuePair<object, GridOption> pair in options)
        {
            var data = (DataCardIcon)pair.Key;
            var prefab = (GridViewDataCardIcon)pair.Value;
            _InitItemState(data, prefab);
        }
    }

    private void _OnFooterItemTap(int index) 
    {
        // The rune id is read from the tapped slot before the setter can move the active slot off
        // an index that has no card.
        int rune_id = _runeslist[index];
        bool setAll = isSelectedAll;
        selectedIndex = index;

        reloadInventoryView();
        footerPanel.LightUpColumn(index);
        if (Game.runeTutorialMode)
        {
            RuneTutorialController.Continue();
            SetupRuneTutorial();
        }

        // Scroll responses are throttled: until nextResponseTime passes, further taps still change
        // the active slot but do not scroll or play a sound.
        if (DateTime.UtcNow > nextResponseTime) {
            if (itemPositionMap.ContainsKey(rune_id))
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                // Scrolls to the rune's row and, in the callback, plays the grow effect on every
                // tile that shows that rune.
                float delay = gridPrefab.GoToPosition(itemPositionMap[rune_id], () => {
                    gridPrefab.GetItems().ForEach((GridOption option)=> {
                        if (((DataCardIcon)option.data) != null && ((DataCardIcon)option.data).rune != null && ((DataCardIcon)option.data).rune.runeId == rune_id)
                        {
                            RuneIcon icon = ((GridViewDataCardIcon)option).runeIcon;
                            if (icon != null)
                            {
                                ((GridViewDataCardIcon)option).runeIcon.PlayBackgroundGrow();
                            }
                        }
                    });
                });
                // When the returned delay is zero, the grow effect is also played at once.
                if (delay == 0f) {

                    gridPrefab.GetItems().ForEach((GridOption option) => {
                        if (((DataCardIcon)option.data) != null && ((DataCardIcon)option.data).rune != null && ((DataCardIcon)option.data).rune.runeId == rune_id)
                        {
                            RuneIcon icon = ((GridViewDataCardIcon)option).runeIcon;
                            if (icon != null)
                            {
                                ((GridViewDataCardIcon)option).runeIcon.PlayBackgroundGrow();
                            }
                        }
                    });
                }
                // Blocks the next scroll response for the duration that GoToPosition returned.
                nextResponseTime = DateTime.UtcNow.AddSeconds(delay);
            }
            else if (rune_id > 0)
            {
                // An assigned rune missing from the map is not in the filtered inventory list, so
                // there is no tile to scroll to and the blocked sound plays.
                AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
            } 
            else
            {
                // Empty slot: a plain click, with nothing to scroll to.
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            }
        }
    }

    /// <summary>
    /// Follow-up after a tap: a blocked rune tile does nothing more. Otherwise rune taps advance
    /// the tutorial, and for both tile types the grid, footer and highlighted column are refreshed
    /// from the new slot state.
    /// </summary>
    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab) {
        switch (data.type)
        {
            case DataCardIcon.Type.INVENTORY_RUNES:
                // can't select this card (already as activator, or the card is in use)
                if (!prefab.canSelect)
                {
                    return;
                }

                if (Game.runeTutorialMode)
                {
                    RuneTutorialController.Continue();
                    SetupRuneTutorial();
                }
                reloadInventoryView();
                _UpdateSelection();
                footerPanel.LightUpColumn(selectedIndex);
                break;
            case DataCardIcon.Type.INVENTORY_RUNES_REMOVE:
                reloadInventoryView();
                _UpdateSelection();
                footerPanel.LightUpColumn(selectedIndex);
                break;
        }
    }

	/// <summary>
	/// Copies the slot ids back into the edited team as rune objects. The team object is changed in
	/// place, so holders of the same reference see the new runes. The view data is fresh unless
	/// viewObject is set; in that case the incoming data, with its play-confirm entry, is reused.
	/// </summary>
	public View.ViewData SaveTeamToViewdata()
    {
        for (var i = 0; i < _runeslist.Length; i++)
        {
            // Only negative ids become null; every other id is looked up in the inventory.
            if (_runeslist[i] >= 0)
            {
                _temporaryTeam.runes[i] = Game.runtimeData.user.runesInventory.GetRune(_runeslist[i]);
            }
            else
            {
                _temporaryTeam.runes[i] = null;
            }
        }

        var data = new View.ViewData();
        if (viewObject != null) {
            data = _viewData;
        }
        
        data.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        data.setParamObject("KEY_TEMPORARY_TEAM", _temporaryTeam);
        return data;
    }

    public void SetTeamConfirm() {
        SaveTeamToViewdata();
        // A source of single team selection goes to the team tab instead; every other source is
        // returned to directly.
        ViewController.SwitchView((_backViewIndex == ViewIndex.TEAM_SELECTION_SINGLE) ? ViewIndex.TEAM_TAB_TEAM : _backViewIndex, viewData);
    }

    public override void RightPressed() {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        SaveTeamToViewdata();
        // After saving, the right button always opens the multi team selection.
        ViewController.SwitchView(ViewIndex.TEAM_SELECTION_MULTI, viewData);
        base.RightPressed();
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab) {
    }

    /// <summary>
    /// Back keeps no slot edits: SaveTeamToViewdata is not called, and only the team list is
    /// passed, not the edited team.
    /// </summary>
    public override void BackPressed() {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
		
		View.ViewData data = new View.ViewData();
		if (viewObject != null) {
			data = _viewData;
		}

		data.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
		ViewController.SwitchView((_backViewIndex == ViewIndex.TEAM_SELECTION_SINGLE) ? ViewIndex.TEAM_TAB_TEAM : _backViewIndex, data); 
    }

    public override void OnInOut(float offset) {
        // The outer background's alpha follows the transition offset.
        outerBackground_Sprite.color = new Color(1f, 1f, 1f, offset);
        base.OnInOut(offset);
    }

    /// <summary>
    /// Copies the current slots, picks a leader rune for slot 0 and fills the other slots through
    /// autoLoadedWithLeader. If no leader rune is found, a LABEL_1052 dialog is shown and the
    /// unchanged copy is returned. In the shown code it is reached only when slot 0 is empty.
    /// </summary>
    private int[] autoLoadedNoLeader()
    {
        int[] currTeamRunesId = new int[_runeslist.Length];
        for (int i = 0; i < currTeamRunesId.Length; i++)
        {
            currTeamRunesId[i] = _runeslist[i];
        }

        Card leaderCard = _temporaryTeam.cards[0];

        if (leaderCard != null)
        {
            Rune leaderRuneToUse = GetLeaderRuneIfNoInstalled(leaderCard, currTeamRunesId);
            if (leaderRuneToUse != null)
            {
                currTeamRunesId = autoLoadedWithLeader(leaderRuneToUse);
            }
            else
            {
                DialogBuilder dlg = new DialogBuilder();

                dlg.SetMessage(Locale.t("LABEL_1052"), 0.0f, 0.0f);
                dlg.AddButton(Locale.t("LABEL_OK"), null, false);
                dlg.Show();
            }
        }

        return currTeamRunesId;
    }

    /// <summary>
    /// Chooses a rune for the leader card in four tiers. The first is the rune already in slot 0.
    /// Next comes the highest-id unused rune that the leader can use and that is limited to the
    /// leader's monster id. After that comes a rune of a type already common on the team, tried
    /// first with the most frequent types only and then with all types. The last tier is the first
    /// unused usable rune in team-type order. Returns null when nothing fits.
    /// </summary>
    private Rune GetLeaderRuneIfNoInstalled(Card leaderCard, int[] currTeamRunesId)
    {
        if (currTeamRunesId[0] > 0)
        {
            return Game.runtimeData.user.runesInventory.GetRune(currTeamRunesId[0]);
        }
        else
        {
            var _allRunesSorted = allRunes;
            _allRunesSorted = _SortRunesByTeamType(_allRunesSorted, leaderCard);
                      
            int runeId = -1;
            int bestMatchIndex = -1;

            // The winner is the highest runeId among the matches, so the sort before this loop
            // does not change which rune is picked.
            for (int i = 0; i < _allRunesSorted.Count; i++)
            {
                if (Extensions.Contains(_allRunesSorted[i].limitations.monsterIds, leaderCard.monsterId) && 
                   !isInUse(_allRunesSorted[i], currTeamRunesId) && _allRunesSorted[i].usable(leaderCard) && _allRunesSorted[i].runeId > runeId)   // preferred, unused, leader's own runes
                {
                    runeId = _allRunesSorted[i].runeId;
                    bestMatchIndex = i;
                }
            }

            if (bestMatchIndex >= 0)
            {
                return _allRunesSorted[bestMatchIndex];
            }

            // Groups the types of the runes now on the team; each inner list repeats one type once
            // per rune. Example: team rune types A, A, B give [[A, A], [B]], so each list's size
            // is that type's count.
            List<List<Fever.RuneType>> runeTypesList = new List<List<Fever.RuneType>>();

            Rune runeInTeamSlot = null; 
            for (int i = 0; i < currTeamRunesId.Length; i++)
            {                
                // Slots whose id GetRune resolves to null are skipped.
                runeInTeamSlot = Game.runtimeData.user.runesInventory.GetRune(currTeamRunesId[i]);

                if (runeInTeamSlot != null)
                {
                    if (runeTypesList.Count == 0)
                    {
                        List<Fever.RuneType> runeType = new List<Fever.RuneType>();
                        runeType.Add(runeInTeamSlot.runeType);
                        runeTypesList.Add(runeType);
                    }
                    else
                    {
                        var isExisted = false;
                        for (int j = 0; j < runeTypesList.Count; j++)
                        {
                            if (runeTypesList[j][0] == runeInTeamSlot.runeType)
                            {
                                runeTypesList[j].Add(runeInTeamSlot.runeType);
                                isExisted = true;
                            }
                        }

                        if (!isExisted)
                        {
                            List<Fever.RuneType> runeType = new List<Fever.RuneType>();
                            runeType.Add(runeInTeamSlot.runeType);
                            runeTypesList.Add(runeType);
                        }
                    }
                }                
            }

            // The most frequent types are tried first, and if they yield no rune, every type on
            // the team is tried; with no runes on the team both calls return null.
            Rune returnRune = _FindLeaderRuneWithTeamRuneTypes(runeTypesList, leaderCard, currTeamRunesId, true);
            if (returnRune == null)
            {
                returnRune = _FindLeaderRuneWithTeamRuneTypes(runeTypesList, leaderCard, currTeamRunesId, false);
            }            
            
            if (returnRune != null)
            {                
                
                return returnRune;
            }
            else
            {
                // Last tier: the first unused rune the leader can use, in team-type order.
                var _allRunesSortedFinal = allRunes;
                _allRunesSortedFinal = _SortRunesByTeamType(_allRunesSortedFinal, leaderCard);

                for (int i = 0; i < _allRunesSortedFinal.Count; i++)
                {
                    if (!isInUse(_allRunesSortedFinal[i], currTeamRunesId) && _allRunesSortedFinal[i].usable(leaderCard))   // any unused, leader-usable runes
                    {
                        return _allRunesSortedFinal[i];
                    }
                }
            }
        }
               
        return null;
    }

    /// <summary>
    /// Builds one candidate per rune type: for each type group, the first unused leader-usable rune
    /// of that type in team-type order. Groups are sorted by size in descending order, which
    /// reorders the caller's list, and with maxCountRuneTypeOnly only groups tied with the largest
    /// are used. Example: groups [[A, A], [B, B], [C]] give candidates of types A and B, or A, B
    /// and C without the flag.
    /// </summary>
    private Rune _FindLeaderRuneWithTeamRuneTypes(List<List<Fever.RuneType>> listOfRuneTypes, Card leaderCard, int[] currTeamRunesId, bool maxCountRuneTypeOnly)
    {
        listOfRuneTypes.Sort((x,y) => y.Count.CompareTo(x.Count));

        List<Rune> _allRunesSortedWithRuneType = new List<Rune>();
        int maxCountRuneType = 0;
        foreach (List<Fever.RuneType> list in listOfRuneTypes)
        {
            var currRuneType = list[0];
            // Since the groups are sorted, the first group sets the maximum and only equal-sized
            // groups keep it; smaller groups are skipped when the flag is set.
            if (maxCountRuneType <= list.Count) // already sorted
            {
                maxCountRuneType = list.Count;
            }
            else if (maxCountRuneTypeOnly)
            {
                Debug.Log("maxCountRuneTypeOnly(or equal), skip others");
                continue;
            }

            var filtedRunes = allRunes.Where(rune => rune.runeType == currRuneType).ToList();
            filtedRunes = _SortRunesByTeamType(filtedRunes, leaderCard);

            for (int i = 0; i < filtedRunes.Count; i++)
            {                
                if (!isInUse(filtedRunes[i], currTeamRunesId) && filtedRunes[i].usable(leaderCard))   // preferred, unused, leader's own runes
                {
                    var isNewRuneType = true;
                    // A type that already has a candidate is skipped, so only the first match per
                    // type is kept.
                    for (int j = 0; j < _allRunesSortedWithRuneType.Count; j++)
                    {
                        if (_allRunesSortedWithRuneType[j].runeType == filtedRunes[i].runeType)
                            isNewRuneType = false;
                    }

                    if (isNewRuneType || _allRunesSortedWithRuneType.Count <= 0)
                    {
                        if(maxCountRuneType > list.Count && maxCountRuneTypeOnly)
                        {
                            continue;
                        }
                        _allRunesSortedWithRuneType.Add(filtedRunes[i]);
                        Debug.Log("filtedRunes[i].runeType: " + filtedRunes[i].runeType.ToString());
                        continue;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        // Candidates are resorted by team type, and the first one is returned; with no candidates
        // the result is null.
        if (_allRunesSortedWithRuneType.Count > 0)
        {
            // on top of soring "race type" then "element type", we have to resort by "team type"
            _allRunesSortedWithRuneType = _SortRunesByTeamType(_allRunesSortedWithRuneType, leaderCard);
            return _allRunesSortedWithRuneType[0];
        }

        return null;
    }

    /// <summary>
    /// Sorts input in place and returns the same list. Weights 4, 2 and 1 combine three CompareTo
    /// results; a bool CompareTo gives -1, 0 or 1. Example for pure element, pure race: x matching
    /// only the element and y only the race gives 4*(-1) + 2*1 + s with s from -1 to 1, at most -1,
    /// so x comes first. The multi variants order the free property by its own ascending value, and
    /// every variant puts more AvailableSkillCount first.
    /// </summary>
    private List<Rune> _SortRunesByTeamType(List<Rune> input, Card leaderCard)
    {
        switch (_teamType)
        {
            case Team.TeamType.PURE_ELEMENT_PURE_RACE:
                input.Sort((x, y) => (4 * (y.element == leaderCard.element).CompareTo(x.element == leaderCard.element) + 2 * (y.raceType == leaderCard.type).CompareTo(x.raceType == leaderCard.type) + (y.AvailableSkillCount).CompareTo(x.AvailableSkillCount)));
                break;
            case Team.TeamType.PURE_ELEMENT_MULTI_RACE:
                input.Sort((x, y) => (4 * (y.element == leaderCard.element).CompareTo(x.element == leaderCard.element) + 2 * (x.raceType).CompareTo(y.raceType) + (y.AvailableSkillCount).CompareTo(x.AvailableSkillCount)));
                break;
            case Team.TeamType.MULTI_ELEMENT_PURE_RACE:
                input.Sort((x, y) => (4 * (y.raceType == leaderCard.type).CompareTo(x.raceType == leaderCard.type) + 2 * (x.element).CompareTo(y.element) + (y.AvailableSkillCount).CompareTo(x.AvailableSkillCount)));
                break;
            case Team.TeamType.MULTI_ELEMENT_MULTI_RACE:
                input.Sort((x, y) => (4 * (x.raceType).CompareTo(y.raceType) + 2 * (x.element).CompareTo(y.element) + (y.AvailableSkillCount).CompareTo(x.AvailableSkillCount)));
                break;
            default:
                input.Sort((x, y) => (y.AvailableSkillCount).CompareTo(x.AvailableSkillCount));
                break;
        }

        return input;
    }

    /// <summary>
    /// Scores the team against the rune in slot 0 and returns 0 when slot 0 is empty. Unlimited, it
    /// counts the team runes that share the slot-0 rune's type, itself included: types A, A, B,
    /// empty, A give 3. Limited, it returns the 1-based position of the last fever skill whose
    /// skillType is positive.
    /// </summary>
    private int evaluateRunesValue(int[] runes, bool limited) {
        int i = 0;
        if (runes[0] > 0)
        {
            var r = Game.runtimeData.user.runesInventory.GetRune(runes[0]);
            Fever.RuneType type = r.runeType;
            int value = 0;
            for (int j = 0; j < runes.Length; j++) {
                if (runes[j] > 0 && Game.runtimeData.user.runesInventory.GetRune(runes[j]).runeType == type)
                {
                    value++;
                }
            }
            if (!limited)
            {
                return value;
            }
            else
            {
                for (int j = 0; j < r.feverSkills.Length; j++)
                {
                    if (r.feverSkills[j].skillType > 0)
                    {
                        i = j + 1;
                    }
                }
            }
        }
        return i;
    }
    /// <summary>
    /// Sums easyChargability over the team, with the slot-0 rune counted four times, and returns 0
    /// when slot 0 is empty. Example: leader 2 and others 1, 0, 3 give 2*4 + 4 = 12.
    /// </summary>
    private int evaluateRunesEasiness(int[] runes) {
        int i = 0;
        if (runes[0] > 0)
        {
            var r = Game.runtimeData.user.runesInventory.GetRune(runes[0]);
            i += r.easyChargability() * 4;
            for (int j = 1; j < runes.Length; j++)
            {
                if (runes[j] > 0)
                {
                    i += Game.runtimeData.user.runesInventory.GetRune(runes[j]).easyChargability();
                }
            }
        }
        return i;
    }
    /// <summary>
    /// Returns a new slot array with leaderRune in slot 0, the other assigned slots kept, and each
    /// empty slot that has a card filled with its best-scoring unused rune. Runes placed in earlier
    /// slots count as in use for later ones, because isInUse checks the array being built.
    /// _teamType must be current, since howUsable receives it.
    /// </summary>
    public int[] autoLoadedWithLeader(Rune leaderRune)
    {
        var runeslist = new int[_runeslist.Length];
        runeslist[0] = leaderRune.runeId;
        for (var i = 1; i < runeslist.Length; i++)
        {
            runeslist[i] = _runeslist[i];
        }

        for (int i = 1; i < runeslist.Length; i++)
        {
            if (runeslist[i] > 0) continue;
            if (_temporaryTeam.cards[i] == null) continue;
            int matchIndex = -1;
            int specialCheckIndex = -1;
            foreach (Rune r in allRunes)
            {
                if (isInUse(r, runeslist) ) continue;

                // howUsable gives the base score, and -1 rejects the rune for this card.
                var match = r.howUsable( _temporaryTeam.cards[i], leaderRune, _teamType);
                // first task: find a match
                int specialCheckMatch = -1;
                {
                    if (match == -1) continue;

                    // Bonuses: +100 for a rune limited to this card's monster, +150 more if that
                    // rune is an exclusion rune, +200 for matching the leader rune's type, and
                    // then easyChargability. Example: an exclusion rune for this card with the
                    // leader's type, base 3 and chargeability 2, scores 3 + 100 + 150 + 200 + 2 =
                    // 455.
                    if (match >= 0 && Extensions.Contains(r.limitations.monsterIds, _temporaryTeam.cards[i].monsterId))
                    {
                        match += 100;
                        if (r.specialCraftType == Rune.SpecialCraftType.EXCLUSION_RUNE)
                        {
                            match += 150;
                            specialCheckMatch = r.runeId;
                        }
                            
                    }

                    if (match >= 0 && r.runeType == leaderRune.runeType)
                    {
                        match += 200;
                    }
                    
                    match += r.easyChargability();
                }

                // second task: best easiness match her
                if (match >=0 && matchIndex <= match)
                {
                    // Ties go to the later rune in list order, since the test is <=. An exclusion
                    // candidate is passed over when its rune id is below that of the exclusion
                    // rune already held for this slot.
                    if (specialCheckMatch >= 0 && specialCheckMatch < specialCheckIndex && r.specialCraftType == Rune.SpecialCraftType.EXCLUSION_RUNE) continue;
                    
                    // matchIndex holds the best score found so far, not an index.
                    matchIndex = match;
                    runeslist[i] = r.runeId;

                    specialCheckIndex = specialCheckMatch;

                    // preferred, easy, skillful exclusion runes. 
                }
            }
        }
        return runeslist;
    }

    /// <summary>
    /// Linear search of the slot ids for this rune's id.
    /// </summary>
    private bool isInUse(Rune rune, int[] runes) {
        foreach (int i in runes) {
            if (rune.runeId == i)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when no empty slot that has a card could take any unused rune its card can use; slots
    /// without a card are ignored. It feeds the auto-fill condition.
    /// </summary>
    private bool isAllInUse(int[] runes)
    {
        for (int i = 0; i < runes.Length; i++)
        {
            if (runes[i] > 0) continue;
            if (_temporaryTeam.cards[i] == null) continue;
            foreach (Rune rune in allRunes)
            {
                var used = isInUse(rune, runes);
                if (used) continue;

                if (rune.usable(_temporaryTeam.cards[i]))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True when some slot has a card but no rune; ids of 0 or below count as empty.
    /// </summary>
    private bool isMissingRune()
    {
        for (int i = 0; i < _runeslist.Length; i++)
        {
            if (_runeslist[i] <= 0 && _temporaryTeam.cards[i] != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes the previous arrow, then places an arrow and an input mask for the current tutorial
    /// step. It is called on enter and after each tutorial tap, once the step has advanced.
    /// </summary>
    public void SetupRuneTutorial() {
        if (Arrow.instance != null) Arrow.instance.Kill();
        switch (RuneTutorialController.currentStep)
        {
            case RuneTutorialController.Step.PHASE1_TO_MEMBER_1:
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(133f + Common.RUNE_TUTORIAL_TO_MEMBER_ONE_X, -787f + Common.RUNE_TUTORIAL_TO_MEMBER_ONE_Y, -200f), Arrow.direction.DOWN);
                Arrow.instance.PlayAnimation();
                Common.CreateGameMenuMask(new Rect(100f + Common.RUNE_TUTORIAL_TO_MEMBER_ONE_X, 760f - Common.RUNE_TUTORIAL_TO_MEMBER_ONE_Y, 90f, 90f), true);
                // Leaving the view during this step clears the mask, ends view waiting and removes
                // the arrow.
                onSwitchingView += () => {
                    MenuLayer.KillTutorMask();
                    ViewController.waiting = false;
                    if (Arrow.instance != null) Arrow.instance.Kill();
                };
                break;
            case RuneTutorialController.Step.PHASE1_SET_MEMBER_1:
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320f + Common.RUNE_TUTORIAL_RUNE_SELECT1_OFFSET_X + Common.RUNE_TUTORIAL_RUNE_TEAM_SELECT_ARROW_OFFSET_X, -360f + Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y, -200f), Arrow.direction.UP);
                Arrow.instance.PlayAnimation();
                Common.CreateGameMenuMask(new Rect(270f + Common.RUNE_TUTORIAL_RUNE_SELECT1_OFFSET_X, 260f - Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y, 100f, 100f), true);
                break;
            case RuneTutorialController.Step.PHASE1_SET_MEMBER_2:
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(445f + Common.RUNE_TUTORIAL_RUNE_SELECT2_OFFSET_X + Common.RUNE_TUTORIAL_RUNE_TEAM_SELECT_ARROW_OFFSET_X, -360f + Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y, -200f), Arrow.direction.UP);
                Arrow.instance.PlayAnimation();
                Common.CreateGameMenuMask(new Rect(395f + Common.RUNE_TUTORIAL_RUNE_SELECT2_OFFSET_X, 260f - Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y, 100f, 100f), true);
                break;
            case RuneTutorialController.Step.PHASE1_SET_MEMBER_3:
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(570f + Common.RUNE_TUTORIAL_RUNE_SELECT3_OFFSET_X + Common.RUNE_TUTORIAL_RUNE_TEAM_SELECT_ARROW_OFFSET_X, -360f + Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y, -200f), Arrow.direction.UP);
                Arrow.instance.PlayAnimation();
                Common.CreateGameMenuMask(new Rect(520f + Common.RUNE_TUTORIAL_RUNE_SELECT3_OFFSET_X, 260f - Common.RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y, 100f, 100f), true);
                break;
            case RuneTutorialController.Step.PHASE1_SET_MEMBER_4:
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(70f + Common.RUNE_TUTORIAL_RUNE_SELECT4_OFFSET_X, -485f + Common.RUNE_TUTORIAL_RUNE_SELECT4_OFFSET_Y, -200f), Arrow.direction.UP);
                Arrow.instance.PlayAnimation();
                Common.CreateGameMenuMask(new Rect(15f + Common.RUNE_TUTORIAL_RUNE_SELECT4_OFFSET_X, 380f - Common.RUNE_TUTORIAL_RUNE_SELECT4_OFFSET_Y, 100f, 100f), true);
                break;
            case RuneTutorialController.Step.PHASE1_SET_MEMBER_DONE:
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(550f + Common.RUNE_TUTORIAL_TO_SELECTION_X, -870f + Common.RUNE_TUTORIAL_TO_SELECTION_Y, -200f), Arrow.direction.DOWN);
                Arrow.instance.PlayAnimation();
                Common.CreateGameMenuMask(new Rect(500f + Common.RUNE_TUTORIAL_TO_SELECTION_X, 870f - Common.RUNE_TUTORIAL_TO_SELECTION_Y, 150f, 80f), true);
                // The done step advances the tutorial as soon as its arrow is shown.
                RuneTutorialController.Continue();
                break;
            default:
                break;
        }
    }
}
