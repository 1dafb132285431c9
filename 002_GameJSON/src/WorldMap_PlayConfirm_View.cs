/*
 * Runs the screen shown before entering a floor: it builds a working list of teams, shows team,
 * rune and skill panels on a two-page horizontal swipe, and on the start button runs
 * purchase-stage dialogs, team checks and limitation prompts before asking Game to enter the
 * floor. The list comes from the override team when it has cards, otherwise from Common.GetTeams,
 * and is replaced by any list handed back from the selection views. A MyViewObject under
 * PVEDATAKEY switches the screen into guild share-battle mode, which adds slot editing, a
 * multiplay-stamina check and saving of edited teams. A suggested team for the current floor
 * (useExtraTeam) takes the place of the selected team in every _current* property. The call order
 * is: Setup builds state, ShouldEnterScene refreshes the panels, OnEnterDidFinish shows them, and
 * the exit hooks store the page and team index for the next visit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TOS;
using TOSProfiler;
using Dialog = DialogBuilder;

/// <summary>
/// Holds three kinds of state: the working team list, the chosen team index in
/// Game.runtimeData.uiTeamIndex, and two mode flags (viewObject set means share battle,
/// useExtraTeam means suggested team). Every panel refresh reads these through the _current*
/// properties.
/// </summary>
public class WorldMap_PlayConfirm_View : View, TOSProfiler.IProfilingDelegate
{
    /// <summary>
    /// Set to true by BackPressed and by a successful floor entry. While it is false,
    /// ShouldExitScene calls Game.ResetOverrideTeam, so leaving any other way drops the override
    /// team.
    /// </summary>
    private bool keepOverrideTeam;
    /// <summary>
    /// Key under which a MyViewObject travels in ViewData. Every hand-off to a selection view
    /// passes it along, so coming back restores share-battle mode.
    /// </summary>
    public static string PVEDATAKEY = "PVEDATAKEY";
    /// <summary>
    /// Carries the guild battle being played and whether this player opens it (New) or joins it
    /// (Join). On entry, New becomes GuildWarController.isFirstTime.
    /// </summary>
    public class MyViewObject
    {
        public enum Type
        {
            None,
            New,
            Join,

        }
        public GuildWarBattleInfo battleInfo;
        public Type type;
        /// <summary>
        /// newFloor decides between New and Join; the constructor has no path that gives Type.None.
        /// </summary>
        public MyViewObject(GuildWarBattleInfo battleInfo, bool newFloor = false)
        {
            this.battleInfo = battleInfo;
            this.type = newFloor ? Type.New : Type.Join;
        }
    }
    /// <summary>
    /// While true, Update stops calling scroll.OnUpdate, so the panel is not pulled back to the
    /// current page.
    /// </summary>
    private bool autoMoving;
    /// <summary>
    /// Working copy of the teams. Selection views edit it through ViewData round trips, and it is
    /// written back with Game.SaveTeams only after _ShouldUpdateTeam finds a difference from the
    /// saved teams.
    /// </summary>
    public List<Team> _temporaryTeams;
    /// <summary>
    /// The getter resets an out-of-range uiTeamIndex to 0 before indexing. For example, index 3
    /// against the single-entry override list becomes 0. The setter has neither that range check
    /// nor the extra-team branch, so it always writes into _temporaryTeams.
    /// </summary>
    Team _currentTeam
    {
        get
        {
            if (useExtraTeam)
            {
                return _extraTeam;
            }
            else
            {
                if (Game.runtimeData.uiTeamIndex >= _temporaryTeams.Count)
                    Game.runtimeData.uiTeamIndex = 0;

                return _temporaryTeams[Game.runtimeData.uiTeamIndex];
            }
        }
        set { _temporaryTeams[Game.runtimeData.uiTeamIndex] = value; }
    }
    /// <summary>
    /// The suggested helper when useExtraTeam is set, otherwise the card of the helper chosen on
    /// the helper selection screen.
    /// </summary>
    Card _currentHelper
    {
        get
        {
            if (useExtraTeam)
            {
                return _extraHelper;
            }
            else
            {
                return Game.runtimeData.currentSelectedHelper.helperCard;
            }
        }
    }
    /// <summary>
    /// For the suggested team the helper rune is built from entry 5 of the floor's suggested list,
    /// the same entry Setup turns into _extraHelper; a dragonId of 0 or less gives no rune.
    /// Indexing the dictionary directly depends on useExtraTeam, which Setup sets only after
    /// ContainsKey succeeds.
    /// </summary>
    Rune _currentHelperRune
    {
        get
        {
            if (useExtraTeam)
            {
                List<GameJSON.SuggestedTeamInfo> list = Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId];
                if (list != null)
                {
                    if (list[5].dragonId > 0)
                    {
                        Rune rune = new Rune(list[5].dragonId);
                        return rune;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            else
                return Game.runtimeData.currentSelectedHelper == null ? null : Game.runtimeData.currentSelectedHelper.helperRune;
        }
    }
    public PlayConfirm_FooterPanel footerInfoPanel;
    public TeamViewSkillsPanel skillsPanel;
    public TeamViewSkillsPanel runeSkillsPanel;
    /// <summary>
    /// Current swipe page, clamped to 0 or 1. Setup restores it from the local cache key
    /// KEY_TEAM_PANEL and ShouldExitScene stores it there. Parameters named index in OnTeamTap,
    /// OnRuneTap and the selection callback hide this field inside those methods.
    /// </summary>
    int index = 0;

    public Transform fullTeamPanelContainer_T;
    TeamViewFullTeamPanel _fullTeamPanel;
    /// <summary>
    /// Loads the prefab under its container the first time it is read and reuses that instance
    /// afterwards. The other panel properties below follow the same pattern.
    /// </summary>
    public TeamViewFullTeamPanel fullTeamPanel
    {
        get
        {
            if (_fullTeamPanel == null)
                _fullTeamPanel = ResourcesManager.PrefabLoader.Load<TeamViewFullTeamPanel>(ResourcesManager.PrefabLoader.ID.TeamFullTeamPanel_Prefab, fullTeamPanelContainer_T);
            return _fullTeamPanel;
        }
    }

    public Transform selectionPanelContainer_T;
    TeamViewSelectionPanel _selectionPanel;
    public TeamViewSelectionPanel selectionPanel
    {
        get
        {
            if (_selectionPanel == null)
                _selectionPanel = ResourcesManager.PrefabLoader.Load<TeamViewSelectionPanel>(ResourcesManager.PrefabLoader.ID.TeamSelectionPanel_Prefab, selectionPanelContainer_T);
            return _selectionPanel;
        }
    }

    public Transform dataPanelContainer_T;
    public Transform runePanelContainer_T;
    TeamViewDataPanel _dataPanel;
    RuneViewFullTeamPanel _runePanel;
    public TeamViewDataPanel dataPanel
    {
        get
        {
            if (_dataPanel == null)
                _dataPanel = ResourcesManager.PrefabLoader.Load<TeamViewDataPanel>(ResourcesManager.PrefabLoader.ID.TeamDataPanel_Prefab, dataPanelContainer_T);
            return _dataPanel;
        }
    }

    public RuneViewFullTeamPanel runePanel
    {
        get
        {
            if (_runePanel == null)
                _runePanel = ResourcesManager.PrefabLoader.Load<RuneViewFullTeamPanel>(ResourcesManager.PrefabLoader.ID.RuneFullTeamPanel_Prefab, runePanelContainer_T);
            return _runePanel;
        }
    }

    public Transform scrollRoot_T;
    /// <summary>
    /// Created in Setup only outside tutorial mode and only when not entering an ultimate-evolve or
    /// refine floor. Otherwise it stays null, which is why Update checks it.
    /// </summary>
    private iScroll_Horizon scroll;

    /// <summary>
    /// Number of swipe pages. Each page is 640 units wide, so contentWidth becomes 640 * 2 = 1280
    /// and the page positions are x = 0 and x = -640.
    /// </summary>
    private int scroll_page = 2;
    private float contentWidth;

    public GameObject TeamInfo;
    public GameObject RuneInfo;
    /// <summary>
    /// A finger down on this button's collider starts a drag, and its collider width is passed to
    /// the scroll as the visible width.
    /// </summary>
    public Button detectArea;
    public bool movedToLeft = false;
    /// <summary>
    /// Compared with scrollRoot's x by GetMoveDirection to decide movedToLeft.
    /// </summary>
    private float lastPos = 0;

    public SimpleMovementObject L_arrow;
    public SimpleMovementObject R_arrow;

    public TextContent teamModeRemind_TC;

    #region life cycle
    /// <summary>
    /// Thresholds for _OnFingerUp: a last-move delta above 30 turns the page as a flick, otherwise
    /// the whole drag delta must exceed 250.
    /// </summary>
    float QUICK_MOVE_LIMIT = 30f;
    float MOVE_LIMIT = 250f;
    /// <summary>
    /// Passed to the team skills dialog as its linear sub view scroll trigger height.
    /// </summary>
    public float PopUpDialogScrollTriggerHeight = 400f;

    /// <summary>
    /// The ViewData Setup received. It is kept so the inventory prompt, the back button and the
    /// dialogs can reopen this view with the same parameters.
    /// </summary>
    View.ViewData _viewData = new View.ViewData();
    MyViewObject viewObject;
    /// <summary>
    /// _ReloadViewData runs on every team switch, but the selection panel must be set up only once
    /// per view instance, so this flag guards that call.
    /// </summary>
    bool selectionPanelSetup = false;
    /// <summary>
    /// Added to mainContainer's current y at the start of every Setup.
    /// </summary>
    float buffer = Common.WORLDMAP_PLAYCONFIRM_BUFFER_Y;

    /// <summary>
    /// True when the current floor has a suggested team, or when the selection panel picks the slot
    /// after the last saved team. In that state team, helper and helper rune come from the
    /// suggested data, and _OnEnter installs them as the override team.
    /// </summary>
    bool useExtraTeam;
    Team _extraTeam;
    Card _extraHelper;

    public override void Setup(View.ViewData data = null)
    {
        // The offset is applied before base.Setup, so the base setup runs with the container
        // already shifted.
        mainContainer.transform.localPosition = new Vector3(mainContainer.transform.localPosition.x, mainContainer.transform.localPosition.y + buffer , mainContainer.transform.localPosition.z);
        base.Setup(data);

        _titleName = Locale.t("MENU_20");
        _viewData = data;
        // Restores the team index that OnExit and OnExitDidFinish stored, so the same team is
        // shown again.
        Game.runtimeData.uiTeamIndex = Game.runtimeData.storedUiTeamIndex;

        // An override team that has cards takes the place of all saved teams as a one-entry list,
        // so uiTeamIndex can only be 0 here (the _currentTeam getter enforces this).
        if (Game.runtimeData.overrideTeam.haveCards)
        {
            _temporaryTeams = new List<Team>();
            _temporaryTeams.Add(Game.runtimeData.overrideTeam);
        }
        else
        {
            _temporaryTeams = Common.GetTeams();
        }

        // A MyViewObject means guild share battle. Only in that mode does this view get slot tap
        // callbacks and _OnSwitchingView, which saves edited teams when the view is left.
        viewObject = _viewData.paramObject<MyViewObject>(PVEDATAKEY);
        if (viewObject != null)
        {// For Share Battle
            this.viewType = ViewType.GUILD;
            // Subscribed so that leaving the view saves or rejects team edits. Each hand-off to a
            // selection view removes it first, so the round trip does not save half-made edits.
            onSwitchingView += _OnSwitchingView;
            // The list sent back by a selection view replaces the one built above, so edits
            // survive the trip away and back.
            var teams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
            if (teams != null)
                _temporaryTeams = teams;
            // A slot chosen in a single-selection view is written into the current team. When a
            // card changes, the rune in that slot is cleared if the card was removed or the rune
            // is not usable with the new card.
            TeamSlot teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
            if (teamSlot != null)
            {
                if (teamSlot.isCard)
                {
                    _temporaryTeams[Game.runtimeData.uiTeamIndex].cards[teamSlot.index] = teamSlot.card;
                    if (_temporaryTeams[Game.runtimeData.uiTeamIndex].runes[teamSlot.index] != null)
                    {
                        if (teamSlot.card == null || !_temporaryTeams[Game.runtimeData.uiTeamIndex].runes[teamSlot.index].usable(teamSlot.card))
                            _temporaryTeams[Game.runtimeData.uiTeamIndex].runes[teamSlot.index] = null;
                    }
                }
                if (teamSlot.isRune)
                    _temporaryTeams[Game.runtimeData.uiTeamIndex].runes[teamSlot.index] = teamSlot.rune;
            }
            // A whole team handed back from the multi-selection view replaces the current team
            // through the setter, at uiTeamIndex.
            Team tempTeam = data.paramObject<Team>("KEY_TEMPORARY_TEAM");
            if (tempTeam != null)
                _currentTeam = tempTeam;
        }
        // Swiping is only set up here; tutorial mode and ultimate-evolve or refine entry show a
        // single fixed page with both arrows hidden.
        if (!Game.tutorialMode && !Game.runtimeData.isEnteringUltimateEvolveFloor && !Game.runtimeData.isEnteringRefineFloor)
        {
            SetArrow();
            contentWidth = 640 * scroll_page;
            scroll = new iScroll_Horizon(scrollRoot_T.gameObject, contentWidth, detectArea.collider.bounds.size.x);
            scroll.OMIT_MOVE_X_LIMIT = 20f;

            detectArea.onFingerDown += _OnFingerDown;
            // Move and up are global finger events, so they fire for touches anywhere on screen
            // once a drag has started on detectArea. OnExitDidFinish removes them again.
            iTouch.onGlobalFingerMove += _OnFingerMove;
            iTouch.onGlobalFingerUp += _OnFingerUp;

            // Restores the last page. For example, a cached 1 places scrollRoot at x = -640 before
            // the arrows are set for page 1.
            if (Game.runtimeData.IsLocalParameterCacheExist("KEY_TEAM_PANEL"))
            {
                index = (int)Game.runtimeData.GetLocalParameterCache("KEY_TEAM_PANEL");
                scrollRoot_T.localPosition = new Vector3(-640 * index, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);
            }
            SetArrow(index);
        }
        else
        {
            R_arrow.Hide();
            L_arrow.Hide();
        }

        // When the floor has a suggested team, the team and helper are built from its list (entry
        // 5 is the helper), a reminder is shown, the selection panel is blocked and the suggested
        // team becomes the active one.
        if (Game.runtimeData.suggestedTeamList.ContainsKey(Game.runtimeData.currentFloor.floorId))
        {
            List<GameJSON.SuggestedTeamInfo> list = Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId];
            _extraTeam = new Team(list);
            _extraHelper = new Card(list[5]);
            SetupReminder(Locale.t("LABEL_548"));
            selectionPanel.Block(true);
            useExtraTeam = true;
        }
    }

    /// <summary>
    /// movedToLeft is true when scrollRoot has moved to a smaller x than lastPos.
    /// </summary>
    private void GetMoveDirection()
    {
        if (lastPos > scrollRoot_T.transform.localPosition.x) { movedToLeft = true; }
        else { movedToLeft = false; }
    }
    // Update is called once per frame
    void Update()
    {
        // Each frame the scroll gets the current page's x (0 or -640) as its target, unless
        // autoMoving is set.
        if (scroll != null && !autoMoving)
        {
            scroll.OnUpdate(-640 * index, false);
        }
    }


    private void _OnFingerDown(Vector2 fingerPos)
    {
        // Finger positions pass through SF.getRelativeVector before reaching the scroll, here and
        // in the move handler.
        scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
    }

    private void _OnFingerMove(Vector2 fingerPos)
    {
        // Arrows hide during a drag and are shown again by SetArrow(index) on finger up.
        R_arrow.Hide();
        L_arrow.Hide();

        scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
    }

    /// <summary>
    /// Page choice, traced: on page 0, a last move of x = -40 is above 30 and negative, so the page
    /// becomes 1. A last move of 10 with a total drag of +300 gives 0 - 1, which is clamped back to
    /// 0. A drag below both thresholds keeps the page, and Update then pulls the panel back to it.
    /// </summary>
    private void _OnFingerUp()
    {
        scroll.OnFingerUp();
        int currentPageIndex = index;
        if ((Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)) 
        {
            if (scroll.deltaPosition_FG_Move.x > 0)
            {
                currentPageIndex--;
            }
            else
            {
                currentPageIndex++;
            }
        }
        else
        {
            if (Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
            {
                if (scroll.deltaPosition_FG_UP.x > 0)
                {
                    currentPageIndex--;
                }
                else
                {
                    currentPageIndex++;
                }
            }
        }
        // The clamp keeps the page in 0 to scroll_page - 1, so swiping past either end stays on
        // the edge page.
        currentPageIndex = Mathf.Clamp(currentPageIndex, 0, scroll_page - 1);
        index = currentPageIndex;
        if (!Game.tutorialMode)
        {
            SetArrow(index);
        }
        else
        {
            R_arrow.Hide();
            L_arrow.Hide();
        }
        // Finger tracking is reset so the next drag starts from fresh deltas.
        scroll.ResetFingerPostion();
    }

    /// <summary>
    /// In share battle the title button opens the multi-selection view with the working teams, the
    /// current team and any helper list. Otherwise it lists the team skills available to the
    /// current team and helper on the current stage.
    /// </summary>
    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        if (viewObject != null)
        {
            titleBar.EnableButton(Locale.t("MENU_32"), MenuTitleBar.ButtonType.TEAMSKILL, () =>
            {
                // Unsubscribed before switching, so leaving for the multi-selection view does not
                // run the team save check.
                onSwitchingView -= _OnSwitchingView;
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                View.ViewData viewData = new View.ViewData();
                viewData.setParamObject(PVEDATAKEY, viewObject);
                viewData.backViewIndex = ViewIndex.WORLDMAP_PLAY_CONFIRM;
                viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
                viewData.setParamObject("KEY_TEMPORARY_TEAM", _currentTeam);
                var awds = _viewData.paramObject<List<Helper>>("KEY_HELPERLIST");
                if (awds != null)
                    viewData.setParamObject("KEY_HELPERLIST", awds);
                ViewController.SwitchView(ViewIndex.TEAM_SELECTION_MULTI, viewData);
            });
        }
        else
        {
            titleBar.EnableButton(Locale.t("LABEL_448"), MenuTitleBar.ButtonType.TEAMSKILL, () =>
            {
                _ShowTeamSkills(Team.GetAvailableTeamSkills(_currentTeam, _currentHelper, Game.runtimeData.currentStage));
            });
        }
    }

    public override bool ShouldEnterScene()
    {
        // With a full inventory, entry is refused and InventoryRequire is shown. Its callback
        // switches to this same view again with the original _viewData.
        if (Game.runtimeData.user.inventory.isAnyOneFull)
        {
            new InventoryRequire(() =>
            {
                ViewController.SwitchView(viewIdentifier, _viewData);
            });
            return false;
        }
        
        // Panels are hidden before refreshing and shown again in OnEnterDidFinish after the
        // transition.
        ActivatePanels(false);
        _ReloadViewData();
        return base.ShouldEnterScene();
    }

    public override float OnEnter()
    {
        // Unlike the title bar handler, this count is taken without the stage argument, and it
        // blocks the title button only outside share battle.
        var teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);
        if (viewObject == null)
            titleBar.button.SetBlocked(teamSkills.Count <= 0);
        // The footer's parent sits 20 units above the screen safe area bottom.
        footerInfoPanel.gameObject.transform.parent.position = new Vector3(footerInfoPanel.gameObject.transform.parent.position.x, Common.SCREEN_SAFE_AREA_BOTTOM + 20, footerInfoPanel.gameObject.transform.parent.position.z);
        return base.OnEnter();
    }

    /// <summary>
    /// keepOverrideTeam is set first so ShouldExitScene keeps the override team. Ultimate-evolve
    /// entry goes back to helper selection, a floor with a suggested team goes back to the floor
    /// view, and any other case also hands the working teams back to helper selection.
    /// </summary>
    public override void BackPressed()
    {
        keepOverrideTeam = true;
        if (Game.runtimeData.isEnteringUltimateEvolveFloor)
        {
            ViewController.SwitchView(ViewIndex.WORLDMAP_HELPER_SELECTION, _viewData);
        }
        else if (Game.runtimeData.suggestedTeamList.ContainsKey(Game.runtimeData.currentFloor.floorId))
        {
            ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR);
        }
        else
        {
            viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
            viewData.setParamObject("KEY_TEMPORARY_TEAM", _currentTeam);
            ViewController.SwitchView(ViewIndex.WORLDMAP_HELPER_SELECTION, _viewData);
        }
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        base.BackPressed();
    }

    /// <summary>
    /// Slots 0 to 4 are team members and open single selection for that slot. Any other index, the
    /// helper slot, acts like the back button. KEY_LAST_OF_TEAM is true when the tapped slot holds
    /// a card and the team has fewer than 2 members.
    /// </summary>
    public void OnTeamTap(int index, Card card)
    {
        if (index < 5)
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            onSwitchingView -= _OnSwitchingView;
            View.ViewData viewData = new View.ViewData();
            viewData.setParamObject(PVEDATAKEY, viewObject);
            viewData.backViewIndex = ViewIndex.WORLDMAP_PLAY_CONFIRM;
            viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
            viewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(index, card));
            var awds = _viewData.paramObject<List<Helper>>("KEY_HELPERLIST");
            if (awds != null)
                viewData.setParamObject("KEY_HELPERLIST", awds);

            if (_currentTeam != null)
            {
                //判斷是否為最後一隻隊員
                bool isLastOfTeam = (_currentTeam.cards[index] != null) && (_currentTeam.count < 2);
                viewData.setParamObject("KEY_LAST_OF_TEAM", isLastOfTeam);
            }
            ViewController.SwitchView(ViewIndex.TEAM_SELECTION_SINGLE, viewData);
        }
        else
        {
            BackPressed();
        }
    }

    public void OnRuneTap(int index, Rune rune)
    {
        // Taps are ignored while the scroll is still moving, so a swipe that ends on a rune does
        // not open a selection. Indexes of 5 and above do nothing.
        if (scroll.moving) { return; }
        if (index < 5)
        {
            onSwitchingView -= _OnSwitchingView;
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            View.ViewData viewData = new View.ViewData();
            viewData.setParamObject(PVEDATAKEY, viewObject);
            viewData.backViewIndex = ViewIndex.WORLDMAP_PLAY_CONFIRM;
            viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
            viewData.setParamObject("KEY_TEMPORARY_TEAM", _currentTeam);
            viewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(index, rune));
            var awds = _viewData.paramObject<List<Helper>>("KEY_HELPERLIST");
            if (awds != null)
                viewData.setParamObject("KEY_HELPERLIST", awds);

            ViewController.SwitchView(ViewIndex.RUNES_SELECTION_SINGLE, viewData);
        }
    }

    /// <summary>
    /// Rebuilds every panel from the _current* properties. It runs when the view is entered and
    /// again on each team switch from the selection panel. Slot tap callbacks are passed only in
    /// share battle, so the other modes have panels that cannot be edited.
    /// </summary>
    public void _ReloadViewData()
    {
        dataPanel.Setup(Game.runtimeData.user, _currentTeam, _currentHelper, String.Empty, null, useExtraTeam);
        if (viewObject != null)
        {
            fullTeamPanel.Setup(_currentTeam, _currentHelper, OnTeamTap);
        }
        else
        {
            fullTeamPanel.Setup(_currentTeam, _currentHelper);
        }
        fullTeamPanel.ValidateFloorLimitation(Game.runtimeData.currentFloor);
        skillsPanel.Setup(_currentTeam.leaderCard, _currentHelper);
        runeSkillsPanel.Setup(_currentTeam.leaderRune, _currentHelperRune);
        _ReloadFooter(_currentTeam, _currentHelper);

        // The team skill button on the data panel gets an empty tap handler and is blocked when
        // there are no team skills.
        var teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);
        if (viewObject == null)
            titleBar.button.SetBlocked(teamSkills.Count <= 0);
        dataPanel.TeamSkillButtomSetup(delegate (Vector2 Vector2)
        {
        }
            , teamSkills.Count <= 0);

        if (selectionPanelSetup == false)
        {
            selectionPanelSetup = true;
            // The extra team is passed along so the panel can offer it after the saved teams. The
            // callback then reloads everything for the chosen slot.
            selectionPanel.Setup(_temporaryTeams, Game.runtimeData.uiTeamIndex, delegate (int index)
            {
                //Switch Team
                if (index + 1 > _temporaryTeams.Count)
                {
                    useExtraTeam = true;
                }
                else
                {
                    useExtraTeam = false;
                    Game.runtimeData.uiTeamIndex = index;
                    // Game's team index is one-based, so slot 0 is reported as 1. OnExitDidFinish
                    // uses the same +1.
                    Game.SetCurrentTeamIndex(index + 1, false);
                }

                _ReloadViewData();
            }, _extraTeam);
        }

        if (viewObject != null)
        {
            runePanel.Setup(_currentTeam, true, _currentHelper, _currentHelperRune, OnRuneTap);
        }
        else
        {
            runePanel.Setup(_currentTeam, true, _currentHelper, _currentHelperRune);
        }
    }

    /// <summary>
    /// Fills the footer from the stage, floor, team and helper (share battle adds the battle
    /// owner's name) and sets the start button handler.
    /// </summary>
    void _ReloadFooter(Team currentTeam, Card helperCard)
    {
        if (viewObject == null)
            footerInfoPanel.Setup(Game.runtimeData.currentStage, Game.runtimeData.currentFloor, currentTeam, helperCard);
        else
            footerInfoPanel.Setup(Game.runtimeData.currentStage, Game.runtimeData.currentFloor, currentTeam, helperCard, Locale.t("LABEL_776",new string[]{"@name",viewObject.battleInfo.GetOwnerName()}));
        footerInfoPanel.button.SetUp(Locale.t("MENU_21"));
        footerInfoPanel.button.onTap = () =>
        {
            // The purchase path is taken only when the zone and stage are both of purchase type
            // and the selected merchandise is a purchase-stage item whose content equals the
            // current stage id. Every other floor goes straight to _OnEnter.
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            //判斷是否為砍檔
            if (Game.runtimeData.currentZone.type == Zone.Type.STAGE_PURCHASE && 
                Game.runtimeData.currentStage.type == Stage.Type.PURCHASE && 
                Game.runtimeData.selectedMerchandise != null &&
                Game.runtimeData.selectedMerchandise.merchantType == Merchandise.MerchantType.PURCHASE_STAGE &&
                (int)Game.runtimeData.selectedMerchandise.merchandiseContent == Game.runtimeData.currentStage.stageId)
            {
                DialogBuilder dialog = new DialogBuilder();
                string content = string.Empty;


                //Check Remaining count
                GameJSON.PurchasedStageData stageData = Game.runtimeData.GetSpecificPurchasedStageData(Game.runtimeData.currentStage.stageId);
                // With no purchased-stage record, or the current time outside its start and end
                // times, a purchase dialog shows stamina, price and wave count. Otherwise a
                // redemption dialog shows the remaining enter count and time left.
                if (stageData == null || (stageData != null && ((Common.getTimeStamp() < stageData.startTime) || (Common.getTimeStamp() > stageData.endTime))))
                {
                    //不為贖回而且數量足夠
                    dialog.SetTitle(Locale.t("DIALOG_1054"));

                    //體力價格描述
                    content += Locale.t("DIALOG_1055", "@num", Common.ColorText(Game.runtimeData.currentFloor.stamina.ToString(), new Color(1f, 1f, 0f))) + "\n";

                    //購買價格描述
                    content += Locale.t("LABEL_17_1", "@num", Common.ColorText(Common.number(Game.runtimeData.selectedMerchandise.price), new Color(1f, 1f, 0f))) + "\n";

                    //波次數量描述
                    content += Locale.t("DIALOG_1056", "@num", Common.ColorText(Game.runtimeData.currentFloor.waveCount.ToString(), new Color(1f, 1f, 0f)));
                    dialog.AddButton(Locale.t("LABEL_OK"), () =>
                        {
                            //Check  timestamp legal
                            if (Common.getTimeStamp() < Game.runtimeData.selectedMerchandise.startTime || Common.getTimeStamp() > Game.runtimeData.selectedMerchandise.endTime)
                            {
                                // OK checks the merchandise window again at tap time, then the
                                // coin balance. Either failure clears the selected merchandise and
                                // reloads the purchase stage list, going to the selling lobby on
                                // success or the shop menu after a network failure.
                                PresetDialog.Basic.MessageOK(Locale.t("LABEL_1462"), delegate
                                                             {
                                                                 Game.runtimeData.selectedMerchandise = null;
                                                                 ViewController.SwitchView(delegate
                                                                                           {
                                                                                               Game.GetPurchaseStageList(delegate
                                                                                                                         {
                                                                                                                             ViewController.SwitchView(ViewIndex.STAGESELLING_LOBBY_15_0);
                                                                                                                         }, delegate
                                                                                                                         {
                                                                                                                             PresetDialog.Create.Network_Failed(delegate (Dialog dialogInstance)
                                                                                                                                                                {
                                                                                                                                                                    ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
                                                                                                                                                                }).Show();
                                                                                                                         });
                                                                                           });
                                                             }).Show();
                            }
                            else if (Game.runtimeData.selectedMerchandise.price > Game.runtimeData.user.coin)
                            {
                                PresetDialog.Basic.MessageOK(Locale.t("DIALOG_1058"), delegate
                                                             {
                                                                 Game.runtimeData.selectedMerchandise = null;
                                                                 ViewController.SwitchView(delegate
                                                                                           {
                                                                                               Game.GetPurchaseStageList(delegate
                                                                                                                         {
                                                                                                                             ViewController.SwitchView(ViewIndex.STAGESELLING_LOBBY_15_0);
                                                                                                                         }, delegate
                                                                                                                         {
                                                                                                                             PresetDialog.Create.Network_Failed(delegate (Dialog dialogInstance)
                                                                                                                                                                {
                                                                                                                                                                    ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
                                                                                                                                                                }).Show();
                                                                                                                         });
                                                                                           });
                                                             }).Show();
                            }
                            else
                            {
                                // Only a purchase that passes both checks reaches entry.
                                _OnEnter(currentTeam, helperCard);
                            }
                        });
                }
                else
                {
                    //剩餘贖回次數

                    content += Locale.t("DIALOG_1057") + "\n";
                    content += Locale.t("LABEL_1473", "@num", Common.ColorText(stageData.enterCount.ToString(), new Color(1f, 1f, 0f))) + " (";
                    content += Common.GetTimeLeftString(Common.timeDifference(Watchdog.GetDateTime(stageData.endTime), Common.UtcNow)) + ")";
                    dialog.AddButton(Locale.t("LABEL_OK"), delegate
                                     {
                                         _OnEnter(currentTeam, helperCard);
                                     });
                }
                // Both dialog variants get the message built above and a cancel button that only
                // closes the dialog.
                dialog.SetMessage(content);
                dialog.AddButton(Locale.t("LABEL_CANCEL"));
                dialog.Show();
            }
            else
            {
                _OnEnter(currentTeam, helperCard);
            }
        };
        // Share battle shows the stamina cost. The floor's multiplayStamina replaces the guild
        // default when it is positive: for example, a default of 10 with a floor value of 0 stays
        // 10, while a floor value of 15 gives 15.
        if (viewObject != null)
        {
            int needStamina = GuildWarController.GetInstance().GetGameSetting().mpStaminaForJoin;
            if (Game.runtimeData.currentFloor.multiplayStamina > 0)
            {
                //instead of the guildwar default value!!
                needStamina = Game.runtimeData.currentFloor.multiplayStamina;
            }
            footerInfoPanel.SetupPVEItem(needStamina);
        }
    }

    /// <summary>
    /// Calls onComplete only when the guild battle may be played. When red crystals can be used, no
    /// recovery time left lets it through, and otherwise a dialog offers refreshRC. Without red
    /// crystals refreshRC runs directly and checks multiplay stamina.
    /// </summary>
    void _CheckGuildPVECost(Action onComplete)
    {
        Action refreshRC = () =>
        {
            int needStamina = GuildWarController.GetInstance().GetGameSetting().mpStaminaForJoin;
            if (Game.runtimeData.currentFloor.multiplayStamina > 0)
            {
                //instead of the guildwar default value!!
                needStamina = Game.runtimeData.currentFloor.multiplayStamina;
            }

            // Cost above the maximum stamina only shows a dialog. A short current stamina leads
            // either to the diamond purchase flow or to the stamina recovery dialog. Both paths
            // unsubscribe _OnSwitchingView before leaving and reopen this view with viewData.
            int spentStamina = needStamina;
            if (Game.runtimeData.user.maxMultiplayStamina < spentStamina)
            {
                PresetDialog.Create.User_Not_Enough_Max_Multiplay_Stamina();
            }
            else if (Game.runtimeData.user.currentMultiplayStamina < spentStamina)
            {
                if (Game.CheckUserOutOfDiamond(1))
                {
                    onSwitchingView -= _OnSwitchingView;
                    new DiamondRequire(() =>
                    {
                        ViewController.SwitchView(viewIdentifier, viewData);
                    }, false);
                }
                else
                {
                    onSwitchingView -= _OnSwitchingView;
                    ViewController.SwitchView(() =>
                    {
                        PresetDialog.Create.User_Not_Enough_Multiplay_Stamina(viewIdentifier, () =>
                        {
                            CutsceneAnimationController.Create.MultiPlayStaminaRecovery(false, () =>
                            {
                                ViewController.SwitchView(viewIdentifier, viewData);
                                MenuLayer.GetHeader().SetDiamond(Game.runtimeData.user.diamond, false);
                            }, false);
                            ViewController.waiting = false;
                        }, () =>
                        {
                            ViewController.SwitchView(viewIdentifier, viewData);
                        });
                    });
                }
            }
            else
            {
                onComplete();
            }
        };

        if (GuildWarController.GetInstance().CanUseRedCrystal)
        {
            if (GuildWarController.GetInstance().GetUserProfile().recoveryTimeLeft <= 0)
            {
                onComplete();
            }
            else
            {
                PresetDialog.Create.User_PVE_Chance_Not_Ready(viewIdentifier, refreshRC, () => { });
            }
        }
        else
        {
            refreshRC();
        }
    }

    /// <summary>
    /// The suggested team is installed as the override team with its helper and rune before any
    /// check. Checks then run in order: a leader is present, the floor accepts team and helper, the
    /// team cost fits teamSize (skipped for the suggested team), then the limitation and
    /// banned-card prompts.
    /// </summary>
    public void _OnEnter(Team currentTeam, Card helperCard)
    {
        if (useExtraTeam)
        {
            Game.SetCurrentSelectedHelper(new Helper() { helperCard = _extraHelper });
            if (Game.runtimeData.currentSelectedHelper != null)
            {
                Game.runtimeData.currentSelectedHelper.helperRune = _currentHelperRune;
            }
            Game.SetOverrideTeam(_extraTeam);
            Game.Config.isUsingOverrideTeam = true;
        }
        else
        {
            Game.Config.isUsingOverrideTeam = false;
        }

        // Game's team index is set from the team being entered, before the checks.
        Game.SetCurrentTeamIndex(currentTeam.index, false);
        string invalidMessage = String.Empty;
        if (currentTeam.leaderCard == null)
        {
            new DialogBuilder(Locale.t("DIALOG_58")).Show();
        }
        else if (!Game.runtimeData.currentFloor.ValidateTeam(currentTeam, helperCard, out invalidMessage))
        {
            new DialogBuilder(invalidMessage).Show();
        }
        else if (!useExtraTeam && currentTeam.totalCost > Game.runtimeData.user.teamSize)
        {

            PresetDialog.Create.PlayConfirm_Out_Of_Team_Cost(() =>
            {
                ViewController.SwitchView(ViewIndex.TEAM_TAB_TEAM);
            }).Show();
        }
        else
        {
            //Check if card exists in the banned card list
            List<Card> bannedCards = Game.runtimeData.currentStage.GetRepeatableMonster(currentTeam, helperCard);
            // A DEGENERACY limitation always asks for confirmation, and this path does not use
            // bannedCards. Cancel undoes the suggested-team override and clears
            // isUsingOverrideTeam.
            if (Game.runtimeData.currentFloor.limitationGroupB.ContainsKey(Floor.Limitation.Type.DEGENERACY))
            {
                DialogBuilder dialog = new DialogBuilder();
                dialog.SetMessage(Locale.t("DIALOG_424"));
                dialog.AddButton(Locale.t("LABEL_OK"), () =>
                                 {
                    _OnEnterSuccessPassLimitation(currentTeam, helperCard);
                }, false, true, 500f, true, 3);
                dialog.AddButton(Locale.t("LABEL_CANCEL"), () =>
                                 {
                    if (useExtraTeam)
                    {
                        Game.SetCurrentSelectedHelper(null);
                        Game.ResetOverrideTeam();
                    }
                    Game.Config.isUsingOverrideTeam = false;
                    DialogBuilder.Hide();
                });
                dialog.Show();
            }
            else
            {
                // Monsters returned by GetRepeatableMonster block entry: the dialog lists one icon
                // per card and only has an OK button.
                if (bannedCards.Count > 0)
                {
                    DialogBuilder dialog = new DialogBuilder();
                    dialog.messagePosIndex = 1;
                    // The sub view cap is raised so the loop can add every card's icon, and the
                    // list scrolls once it is taller than 250.
                    dialog.overrideMaxSubView = 9999;
                    dialog.linearSubViewScrollTriggerHeight = 250;
                    dialog.subviewScroll_bottom_padding = 15;
                    dialog.isSubviewScroll = true;
                    for (int i = 0; i < bannedCards.Count; i++)
                    {
                        var cardIcon = _GetCardIconForDialog(bannedCards[i]);
                        dialog.AddSubView(cardIcon);
                    }
                    dialog.SetMessage(Locale.t("DIALOG_454"));
                    dialog.AddButton(Locale.t("LABEL_OK"));
                    dialog.Show();
                }
                else
                {
                    _OnEnterSuccessPassLimitation(currentTeam, helperCard);
                }
            }
        }
    }

    /// <summary>
    /// Used for popup Dialog
    /// </summary>
    GameObject _GetCardIconForDialog(Card card)
    {
        // Icons show the monster id as bottom text. A long tap opens the card popup.
        GridViewDataCardIcon gvdci = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        gvdci.transform.localScale = Vector3.one;
        gvdci.Setup();

        DataCardIcon gvdss = new DataCardIcon(card);
        gvdss.SetInitAction(delegate (DataCardIcon data, GridViewDataCardIcon prefab)
                            {
                                var botText = new List<string>();
                                botText.Add(Locale.t("LABEL_47", "@num", data.card.monsterId));
                                prefab.SetBotTextForMask(botText.ToArray());
                            });
        gvdci.Init(gvdss);

        gvdci.cardIcon.CleanLongTap();
        // While the card view is open, the popup dialog moves to z -7800 and the card view's tap
        // area moves 1000 lower in z. The dialog returns to z -9500 when the card view closes.
        gvdci.onLongTap = () =>
        {
            if (PopUpDialog.instance != null)
            {
                PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -7800f);
            }

            CardView cardView = CardViewController.PopUp(card, gvdci, () => { }, () =>
            {
                if (PopUpDialog.instance != null)
                {
                    PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -9500f);
                }
            });
            cardView.tapDetection.transform.localPosition -= new Vector3(0, 0, 1000f);
        };

        return gvdci.gameObject;

    }


    /// <summary>
    /// Reached only after all checks pass. keepOverrideTeam keeps any suggested override team
    /// through the view exit. Share battle first runs the cost check, then saves changed teams
    /// before entering. Other floors clear guild war status and enter directly.
    /// </summary>
    private void _OnEnterSuccessPassLimitation(Team currentTeam, Card helperCard)
    {
        keepOverrideTeam = true;
        MenuLayer.DisableHelperTouchAction(); //for tutorial.
        if (viewObject != null)
        {//guild PVE enter
            Action enterPve = () =>
            {
                ViewController.SwitchView(() =>
                {
                    // gamePlayDataReady is cleared before the floor request and set back only in
                    // the enter callback, so it tracks whether floor data has arrived.
                    // GamePlayEnter is called right after the request, without waiting for it.
                    Game.runtimeData.enterGameplayLoadingFlag = true;
                    LoadingDialogImageManager.GetInstance().currentType = LoadingDialogImageManager.LoadingImageType.LOADING_FLOOR_ENTER;
                    Core.gamePlayDataReady = false;
                    // Battle id, creator uid and first-time flag are stored on the controller
                    // before EnterCurrentFloor, which reads them back as arguments.
                    GuildWarController.GetInstance().UpdateGuildWarStatus(true);
                    GuildWarController.GetInstance().currentBattleId = viewObject.battleInfo.GetBattleId();
                    GuildWarController.GetInstance().currentBattleCreatorUid = viewObject.battleInfo.GetOwnerUid();
                    GuildWarController.GetInstance().isFirstTime = viewObject.type == MyViewObject.Type.New;

                    Action<GameJSON.FloorEnter.Data> enterFloorCallback = delegate (GameJSON.FloorEnter.Data data)
                    {
                        WorldMap_HelperSelection_View._storedPosition = 0f;
                        Core.gamePlayDataReady = true;
                    };

                    bool firstFloor = Game.runtimeData.isEnteringMissionFloor;
                    bool revive = false;
                    bool extraFloor = Game.runtimeData.isEnteringUltimateEvolveFloor;
                    bool shareBattle = GuildWarController.GetInstance().isGuildWar;
                    string shareBattleId = GuildWarController.GetInstance().currentBattleId;
                    // A server message, when present, replaces the default text. OK returns to the
                    // guild PVE main view.
                    Action<object, string> errCallBack = delegate (object data, string msg)
                    {
                        string message = Locale.t("DIALOG_383");
                        if (!string.IsNullOrEmpty(msg))
                            message = msg;

                        DialogBuilder dialog = new DialogBuilder();
                        dialog.SetTitle(Locale.t("DIALOG_382"));
                        dialog.SetMessage(message);
                        dialog.AddButton(Locale.t("LABEL_OK"), () =>
                                         {
                            ViewController.SwitchView(ViewIndex.GUILD_PVE_MAIN);
                        });
                        dialog.Show();
                    };
                    Game.EnterCurrentFloor(enterFloorCallback, firstFloor, revive, extraFloor, shareBattle,
                                           null, shareBattleId, GuildWarController.GetInstance().currentBattleCreatorUid,
                                           GuildWarController.GetInstance().isFirstTime, errCallBack);

                    Core.GamePlayEnter();
                }
                                    );
            };

            _CheckGuildPVECost(() =>
                               {
                if (_ShouldUpdateTeam())
                {
                    // While teams save, the switch hook is removed and the start button is
                    // blocked. waiting is cleared in the save callback before entering.
                    onSwitchingView -= _OnSwitchingView;
                    footerInfoPanel.button.IsBlocked = true;
                    Game.SaveTeams(_temporaryTeams, () =>
                    {
                        ViewController.waiting = false;
                        enterPve();
                    });
                }
                else
                {
                    enterPve();
                }
            });

        }
        else
        {
            GuildWarController.GetInstance().UpdateGuildWarStatus(false);
            ViewController.SwitchView(() =>
            {
                Game.runtimeData.enterGameplayLoadingFlag = true;
                LoadingDialogImageManager.GetInstance().currentType = LoadingDialogImageManager.LoadingImageType.LOADING_FLOOR_ENTER;
                Core.gamePlayDataReady = false;
                Game.EnterCurrentFloor(data =>
                {
                    WorldMap_HelperSelection_View._storedPosition = 0f;
                    Core.gamePlayDataReady = true;
                }, Game.runtimeData.isEnteringMissionFloor, false, Game.runtimeData.isEnteringUltimateEvolveFloor);
                Core.GamePlayEnter();
            });
        }
    }

    /// <summary>
    /// The override team is reset unless an exit path set keepOverrideTeam. The page index is
    /// cached outside tutorial mode so Setup can restore it, and the tutorial arrow is removed.
    /// </summary>
    public override bool ShouldExitScene()
    {
        if (!keepOverrideTeam)
        {
            Game.ResetOverrideTeam();
        }
        if (!Game.tutorialMode)
        {
            Game.runtimeData.SetLocalParameterCache("KEY_TEAM_PANEL", index);
        }
        ActivatePanels(false);
        if (Arrow.instance != null)
        {
            Arrow.instance.Kill();
        }
        return base.ShouldExitScene();
    }

    public override float OnExit()
    {
        // The selection panel is hidden as the view leaves. uiTeamIndex is stored here and again
        // in OnExitDidFinish, so a change made in between is also kept.
        selectionPanel.gameObject.SetActive(false);
        //save the storedteamindex
        Game.runtimeData.storedUiTeamIndex = Game.runtimeData.uiTeamIndex;

        return base.OnExit();
    }

    public override void OnExitDidFinish()
    {
        if (!Game.tutorialMode)
        {
            // Removes the global finger handlers added in Setup. Game gets the one-based team
            // index that matches uiTeamIndex.
            iTouch.onGlobalFingerMove -= _OnFingerMove;
            iTouch.onGlobalFingerUp -= _OnFingerUp;
            Game.SetCurrentTeamIndex(Game.runtimeData.uiTeamIndex + 1, false);
        }

        Game.runtimeData.storedUiTeamIndex = Game.runtimeData.uiTeamIndex;
        base.OnExitDidFinish();
    }

    /// <summary>
    /// Runs when the view is left while subscribed, which happens only in share battle or tutorial
    /// mode. Unchanged teams just clear waiting. If no team has a leader, or a team exceeds
    /// teamSize, the change is rejected and this view reopens. Otherwise the teams are saved and
    /// waiting is cleared once saving is done.
    /// </summary>
    void _OnSwitchingView()
    {
        if (Game.tutorialMode)
        {
            MenuLayer.KillTutorMask();
        }
        if (!_ShouldUpdateTeam())
        {
            ViewController.waiting = false;
            return;
        }
        if (_isMissingLeader())
        {
            DialogBuilder missingLeaderDialog = new DialogBuilder();
            missingLeaderDialog.SetMessage(Locale.t("DIALOG_20"));
            missingLeaderDialog.AddButton(Locale.t("LABEL_OK"), () =>
                                          {
                Game.runtimeData.teamChanged = false;
                ViewController.waiting = false;
                ViewController.SwitchView(ViewIndex.WORLDMAP_PLAY_CONFIRM, _viewData);
            });
            missingLeaderDialog.Show();
        }
        else
        {
            if (_isTeamOverCost() != -1)
            {
                // The first over-cost team becomes the shown team, so reopening lands on the team
                // that needs fixing.
                Game.runtimeData.uiTeamIndex = _isTeamOverCost();
                DialogBuilder overCostDialog = new DialogBuilder();
                overCostDialog.SetTitle(Locale.t("DIALOG_67"));
                overCostDialog.AddButton(Locale.t("LABEL_OK"), () =>
                                         {
                    Game.runtimeData.teamChanged = false;
                    ViewController.waiting = false;
                    ViewController.SwitchView(ViewIndex.WORLDMAP_PLAY_CONFIRM, viewData);
                });
                overCostDialog.Show();
            }
            else
            {
                Game.SaveTeams(_temporaryTeams, () =>
                               {
                    Game.runtimeData.teamChanged = false;
                    ViewController.waiting = false;
                });
            }
        }
    }
    #endregion


    public override void OnEnterDidFinish()
    {
        // The tutorial mask and arrow are set up before the panels appear. SetupCompleted is set
        // only after base.OnEnterDidFinish.
        if (Game.tutorialMode)
        {
            SetupTutorial();
        }
        //for tween to make it looks better
        ActivatePanels(true);

        base.OnEnterDidFinish();

        selectionPanel.SetupCompleted = true;

    }

    /// <summary>
    /// Outside tutorial, page 0 toggles RuneInfo and page 1 toggles TeamInfo, so only the panel on
    /// the current page is toggled. Tutorial mode, which has no swipe, always toggles RuneInfo.
    /// </summary>
    void ActivatePanels(bool isActive)
    {
        if (!Game.tutorialMode)
        {
            switch (index)
            {
                case 0:
                    RuneInfo.SetActive(isActive);
                    break;
                case 1:
                    TeamInfo.SetActive(isActive);
                    break;
                default:
                    break;
            }
        }
        else
        {
            RuneInfo.SetActive(isActive);
        }
    }

    public override void SetupTutorial()
    {
        // Only the two play-confirm tutorial steps act. Each screen ratio string has its own mask
        // rectangle and arrow offset, and unlisted ratios use the default case.
        switch (TutorialController.currentStep)
        {
        case TutorialController.Step.PHASE2_PLAY_CONFIRM:
        case TutorialController.Step.PHASE4_PLAY_CONFIRM:
            switch (Common.RATIO)
            {
            case "16:9":
                Common.CreateGameMenuMask(new UnityEngine.Rect(480, 888, 140, 70));
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(450f, -868f, -200f), Arrow.direction.DOWN, 0);
                break;
            case "19.5:9":
                Common.CreateGameMenuMask(new UnityEngine.Rect(320, 800, 140, 130));
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(380f, -850f, -200f), Arrow.direction.DOWN, 0);
                break;
            case "19:9":
            case "18.5:9":
                Common.CreateGameMenuMask(new UnityEngine.Rect(390, 840, 140, 130));
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(390f, -870f, -200f), Arrow.direction.DOWN, 0);
                break;
            case "4:3":
                Common.CreateGameMenuMask(new UnityEngine.Rect(480, 868, 140, 130));
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(580f, -868f, -200f), Arrow.direction.DOWN, 0);
                break;
            case "2:1":
                Common.CreateGameMenuMask(new UnityEngine.Rect(410, 850, 140, 100));
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(400f, -880f, -200f), Arrow.direction.DOWN, 0);
                break;
            case "16:10":
                Common.CreateGameMenuMask(new UnityEngine.Rect(450, 868, 140, 130));
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(520f, -880f, -200f), Arrow.direction.DOWN, 0);
                break;
            case "17:9":
                Common.CreateGameMenuMask(new UnityEngine.Rect(460, 888, 160, 70));
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(450f, -868f, -200f), Arrow.direction.DOWN, 0);
                break;
            default:
                Common.CreateGameMenuMask(new UnityEngine.Rect(480, 868, 140, 130));
                Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(450f, -768f, -200f), Arrow.direction.DOWN, 0);
                break;
            }

            // Leaving the view during the tutorial removes the mask and clears waiting.
            onSwitchingView += () =>
            {
                MenuLayer.KillTutorMask();
                ViewController.waiting = false;
            };

            Arrow.instance.PlayAnimation();
            TutorialController.Continue();

            break;
        }
    }


    #region team skills
    /// <summary>
    /// One text object is made per skill. Special event skills are wrapped in yellow, and the
    /// dialog scrolls once its content is taller than PopUpDialogScrollTriggerHeight.
    /// </summary>
    void _ShowTeamSkills(List<TeamSkill> teamSkills)
    {
        GameObject dialogTextObj;
        TextContent dialogText;
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetTitle(Locale.t("LABEL_448"));
        foreach (TeamSkill ts in teamSkills)
        {
            dialogTextObj = Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, -10000), Quaternion.identity) as GameObject;
            dialogText = dialogTextObj.GetComponent<TextContent>();
            if (ts.isSpecialEventSkill)
            {
                dialogText.Text = "<color=yellow>" + ts.description + "</color>" + "\n\n";
            }
            else
            {
                dialogText.Text = ts.description + "\n\n";
            }
            dialog.AddLinearSubView_V(dialogTextObj, null, false, false, false, null, true);
        }
        dialog.AddButton(Locale.t("LABEL_OK"));

        dialog.linearSubViewScrollTriggerHeight = PopUpDialogScrollTriggerHeight;

        dialog.Show();
    }

    /// <summary>
    /// Builds one box per target from the Resources prefab, showing its name, description and
    /// finished state.
    /// </summary>
    void _ShowSpecialTarget(SpecialTarget[] specialTargets)
    {
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetTitle(Locale.t("LABEL_527"));
        GameObject specialTargetObj = Resources.Load("Prefabs/SpecialTargetDialog_Box") as GameObject;
        for (int i = 0; i < specialTargets.Length; i++)
        {
            SpecialTargetDialog_Box specialBox = GameObject.Instantiate(specialTargetObj).GetComponent<SpecialTargetDialog_Box>();
            specialBox.Setup(specialTargets[i].Name(), specialTargets[i].Description(), specialTargets[i].IsFinished());
            dialog.AddLinearSubView_V(specialBox.gameObject, null, false, false, false, null, false);
        }
        dialog.AddButton(Locale.t("LABEL_OK"));
        dialog.Show();
    }
    #endregion



    public void SetArrow()
    {
        // Used when swiping is first set up; SetArrow(index) then sets which arrow stays shown.
        L_arrow.Flash();
        R_arrow.Flash();
    }

    /// <summary>
    /// Page 0 shows only the right arrow, and the last page (scroll_page - 1) shows only the left
    /// one. For example, page 1 of 2 hides the right arrow.
    /// </summary>
    public void SetArrow(int curPageIndex)
    {
        if (curPageIndex == 0)
        {
            L_arrow.Hide();
            R_arrow.Show();
        }
        else if (curPageIndex >= scroll_page - 1)
        {
            R_arrow.Hide();
            L_arrow.Show();
        }
        else
        {
            L_arrow.Show();
            R_arrow.Show();
        }
    }

    /// <summary>
    /// Shows the text with a heartbeat animation. DisableReminder hides it and stops the animation.
    /// </summary>
    public void SetupReminder(string str)
    {
        teamModeRemind_TC.Text = str;
        teamModeRemind_TC.gameObject.SetActive(true);
        PresetAnimation.HeartBeat.Start(teamModeRemind_TC.gameObject);
    }

    public void DisableReminder()
    {
        teamModeRemind_TC.gameObject.SetActive(false);
        PresetAnimation.HeartBeat.Stop(teamModeRemind_TC.gameObject);
    }

    #region update team logic
    /// <summary>
    /// Compares the working list against a fresh Common.GetTeams. An empty last working team is
    /// allowed as one extra entry: for example, 3 saved teams against 4 working ones whose last is
    /// empty counts as the same size. Teams are then compared by member count and by card ids in
    /// all five slots, and rune ids are also compared outside tutorial mode.
    /// </summary>
    bool _ShouldUpdateTeam()
    {
        Team[] oldTeamBackup = Common.GetTeams().ToArray();

        if (_temporaryTeams.Last().haveCards)
        {
            if (oldTeamBackup.Count() != _temporaryTeams.Count())
                return true;
        }
        else
        {
            if (oldTeamBackup.Count() != _temporaryTeams.Count() - 1)
                return true;
        }
        // The loop runs over the saved count, so the trailing empty working team is never
        // compared.
        for (int i = 0; i < oldTeamBackup.Count(); i++)
        {
            if (oldTeamBackup[i].count != _temporaryTeams[i].count)
                return true;
            for (int j = 0; j < 5; j++)
            {
                if (oldTeamBackup[i].cards[j] != null && _temporaryTeams[i].cards[j] == null)
                    return true;
                if (oldTeamBackup[i].cards[j] == null && _temporaryTeams[i].cards[j] != null)
                    return true;
                if (oldTeamBackup[i].cards[j] != null && _temporaryTeams[i].cards[j] != null &&
                    oldTeamBackup[i].cards[j].cardId != _temporaryTeams[i].cards[j].cardId)
                    return true;

                if (Game.tutorialMode == false)
                {
                    if (oldTeamBackup[i].runes[j] != null && _temporaryTeams[i].runes[j] == null)
                        return true;
                    if (oldTeamBackup[i].runes[j] == null && _temporaryTeams[i].runes[j] != null)
                        return true;
                    if (oldTeamBackup[i].runes[j] != null && _temporaryTeams[i].runes[j] != null &&
                        oldTeamBackup[i].runes[j].runeId != _temporaryTeams[i].runes[j].runeId)
                        return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// One team with a leader anywhere in the list is enough, so this returns true only when every
    /// team lacks a leader, and also for an empty list.
    /// </summary>
    bool _isMissingLeader()
    {
        foreach (Team team in _temporaryTeams)
        {
            if (team.leaderCard != null)
            {
                //No missing leader!
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the position of the first team whose total cost exceeds the user's teamSize, or -1.
    /// For example, teamSize 100 with costs 80 and 120 returns 1.
    /// </summary>
    int _isTeamOverCost()
    {
        int counter = 0;
        foreach (Team team in _temporaryTeams)
        {
            if (team.totalCost > Game.runtimeData.user.teamSize)
            {
                return counter;
            }
            counter++;
        }
        return -1;
    }
    #endregion

    #region profiler
    /// <summary>
    /// Profiler hook returning myCurrentTestScenario, which starts as None.
    /// </summary>
    public TestScenario.Name GetCurrentTestScenario()
    {
        return myCurrentTestScenario;
    }

    public string GetSupplementaryInfoIfAvailable()
    {
        // Reports the stage and floor names joined by a slash.
        return Game.runtimeData.currentStage.name + "/" + Game.runtimeData.currentFloor.name;
    }

    public void ResponseToProfiler()
    {
    }
    private TestScenario.Name myCurrentTestScenario = TestScenario.Name.None;

    #endregion
}
