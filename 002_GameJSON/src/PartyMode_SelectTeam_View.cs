/*
 * Drives the party-mode team selection screen: it keeps a working list of teams (the saved teams,
 * a single override team, or an extra suggested team) plus a helper, and refreshes the data, team,
 * rune, skill and footer panels from the current choice. Taps on a slot open the teammate, helper
 * or rune selection views, with the whole team list packed into ViewData so unsaved edits survive
 * the round trip. Setup rebuilds the list each time the view opens, then applies any teams, target
 * slot or single team passed back. A two-page horizontal swipe area snaps to a page on finger up,
 * and arrows mark which sides can still be scrolled. On leaving, changed teams are checked for a
 * missing leader or excess cost before they are saved, and the chosen team index is stored for the
 * next visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TOS;
using GameJSON;
using TOSProfiler;

public class PartyMode_SelectTeam_View : PartyMode_View, TOSProfiler.IProfilingDelegate
{
    public Button detectArea;
    public SimpleMovementObject L_arrow;
    public SimpleMovementObject R_arrow;
    public ParticleSystem warning_PS;
    public TextContent teamModeRemind_TC;

    /// <summary>
    /// Working copy of the teams edited on this screen. It is handed to the selection views under
    /// "KEY_TEMPORARY_TEAMS", read back in Setup, and written only through Game.SaveTeams in
    /// _OnSwitchingView.
    /// </summary>
    public List<Team> _temporaryTeams;
    public Transform scrollRoot_T;

    public GameObject TeamInfo;
    public GameObject RuneInfo;

    public TeamViewSkillsPanel teamSkillsPanel;
    public TeamViewSkillsPanel runeSkillsPanel;

    private View.ViewData _viewData = new View.ViewData();

    /// <summary>
    /// Page of the swipe area (0 or 1 with two pages), not the team being edited; that index is
    /// Game.runtimeData.uiTeamIndex. It is restored from the "KEY_TEAM_PANEL" cache in Setup and
    /// written back in ShouldExitScene.
    /// </summary>
    private int teamIndex = 0;
    /// <summary>
    /// Set only on entering battle, so ShouldExitScene keeps the override team for gameplay instead
    /// of resetting it.
    /// </summary>
    private bool keepOverrideTeam = false;
    /// <summary>
    /// While false, Update keeps pulling the scroll toward the current page.
    /// </summary>
    private bool autoMoving = false;
    /// <summary>
    /// Number of swipe pages; the content is 640 wide per page, so two pages give 1280, and page
    /// indexes are clamped to 0..scroll_page-1.
    /// </summary>
    private int scroll_page = 2;
    private iScroll_Horizon scroll;
    private float contentWidth;
    /// <summary>
    /// In _OnFingerUp a move delta above 30 or an up delta above 250 turns the page.
    /// </summary>
    private float QUICK_MOVE_LIMIT = 30f;
    private float MOVE_LIMIT = 250f;
    private float lastPos;
    /// <summary>
    /// Lets selectionPanel.Setup run once per view instance, even though _ReloadViewData runs again
    /// after every team change.
    /// </summary>
    private bool selectionPanelSetup = false;
    /// <summary>
    /// True when the selector picks the entry past the last regular team; _currentTeam then returns
    /// _extraTeam, and _currentHelperRune comes from the suggested team list.
    /// </summary>
    private bool useExtraTeam = false;
    private float buffer = Common.WORLDMAP_PLAYCONFIRM_BUFFER_Y;

    public Transform footerInfoPanelContainer_T;
    private PlayConfirm_FooterPanel _footerInfoPanel;
    /// <summary>
    /// Loaded under its container on first access and reused afterwards; the other panel properties
    /// below follow the same lazy pattern.
    /// </summary>
    public PlayConfirm_FooterPanel footerInfoPanel
    {
        get
        {
            if (_footerInfoPanel == null)
            {
                _footerInfoPanel = ResourcesManager.PrefabLoader.Load<PlayConfirm_FooterPanel>(ResourcesManager.PrefabLoader.ID.PlayConfirm_FooterPanel, footerInfoPanelContainer_T);
            }
            return _footerInfoPanel;
        }
    }

    public Transform fullTeamPanelContainer_T;
    private TeamViewFullTeamPanel _fullTeamPanel;
    public TeamViewFullTeamPanel fullTeamPanel
    {
        get
        {
            if (_fullTeamPanel == null)
            {
                _fullTeamPanel = ResourcesManager.PrefabLoader.Load<TeamViewFullTeamPanel>(ResourcesManager.PrefabLoader.ID.TeamFullTeamPanel_Prefab, fullTeamPanelContainer_T);
            }
            return _fullTeamPanel;
        }
    }

    public Transform selectionPanelContainer_T;
    private TeamViewSelectionPanel _selectionPanel;
    public TeamViewSelectionPanel selectionPanel
    {
        get
        {
            if (_selectionPanel == null)
            {
                _selectionPanel = ResourcesManager.PrefabLoader.Load<TeamViewSelectionPanel>(ResourcesManager.PrefabLoader.ID.TeamSelectionPanel_Prefab, selectionPanelContainer_T);
            }
            return _selectionPanel;
        }
    }

    public Transform dataPanelContainer_T;
    private TeamViewDataPanel _dataPanel;
    public TeamViewDataPanel dataPanel
    {
        get
        {
            if (_dataPanel == null)
            {
                _dataPanel = ResourcesManager.PrefabLoader.Load<TeamViewDataPanel>(ResourcesManager.PrefabLoader.ID.TeamDataPanel_Prefab, dataPanelContainer_T);
            }
            return _dataPanel;
        }
    }

    public Transform runePanelContainer_T;
    private RuneViewFullTeamPanel _runePanel;
    public RuneViewFullTeamPanel runePanel
    {
        get
        {
            if (_runePanel == null)
            {
                _runePanel = ResourcesManager.PrefabLoader.Load<RuneViewFullTeamPanel>(ResourcesManager.PrefabLoader.ID.RuneFullTeamPanel_Prefab, runePanelContainer_T);
            }
            return _runePanel;
        }
    }


    /// <summary>
    /// Handed to the team skill dialog as its linearSubViewScrollTriggerHeight.
    /// </summary>
    public float PopUpDialogScrollTriggerHeight = 400f;

    private Team _extraTeam;
    private Card _extraHelper;

    /// <summary>
    /// Returns the extra team when useExtraTeam is set, otherwise the entry at uiTeamIndex. An
    /// index past the end is reset to 0 first, e.g. a stored index of 3 with a one-team override
    /// list shows team 0.
    /// </summary>
    private Team _currentTeam
    {
        get
        {
            if (useExtraTeam)
            {
                return _extraTeam;
            }
            if (Game.runtimeData.uiTeamIndex >= _temporaryTeams.Count)
            {
                Game.runtimeData.uiTeamIndex = 0;
            }
            return _temporaryTeams[Game.runtimeData.uiTeamIndex];
        }
        set
        {
            _temporaryTeams[Game.runtimeData.uiTeamIndex] = value;
        }
    }
    /// <summary>
    /// Card of the helper chosen in runtime data, or null when none is selected.
    /// </summary>
    private Card _currentHelper
    {
        get
        {
            if (Game.runtimeData.currentSelectedHelper != null)
            {
                return Game.runtimeData.currentSelectedHelper.helperCard;
            }
            else
            {
                return null;
            }
        }
    }
    /// <summary>
    /// With the extra team, the rune is built from the dragonId at index 5 of the current floor's
    /// suggested team list, and is null when that list is null or the id is not positive. Otherwise
    /// it is the selected helper's rune, or null without a helper.
    /// </summary>
    private Rune _currentHelperRune
    {
        get
        {
            if (useExtraTeam)
            {
                List<SuggestedTeamInfo> teamInfo = Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId];
                if (teamInfo != null)
                {
                    if (teamInfo[5].dragonId > 0)
                    {
                        return new Rune(teamInfo[5].dragonId);
                    }
                    return null;
                }
                return null;
            }
            else if (Game.runtimeData.currentSelectedHelper == null)
                return null;
            else
                return Game.runtimeData.currentSelectedHelper.helperRune;
        }
    }
    //***
    public override void Setup(View.ViewData data = null)
    {
        // Rebuilds the working team list and the swipe area each time the view opens. Steps that
        // read uiTeamIndex must follow its restore from storedUiTeamIndex.
        base.Setup(data);

        // Shifts the main container vertically by buffer from its current position.
        mainContainer.transform.localPosition = new Vector3(mainContainer.transform.localPosition.x, mainContainer.transform.localPosition.y + buffer, mainContainer.transform.localPosition.z);

        _titleName = Locale.t("MENU_20");

        _viewData = data;

        // The chosen helper is kept only when returning from the helper or teammate selection
        // views; arriving from anywhere else clears it.
        if(ViewController.currentViewIndex != ViewIndex.PARTY_MODE_SELECT_HELPER &&
           ViewController.currentViewIndex != ViewIndex.PARTY_MODE_SELECT_SINGLE_ATTACK_TEAMMATE)
        {
            Game.SetCurrentSelectedHelper(null, false);
        }

        Game.runtimeData.uiTeamIndex = Game.runtimeData.storedUiTeamIndex;

        // An override team with cards replaces the saved teams, giving a one-element list.
        if (Game.runtimeData.overrideTeam.haveCards)
        {
            _temporaryTeams = new List<Team>();
            _temporaryTeams.Add(Game.runtimeData.overrideTeam);
        }
        else
        {
            _temporaryTeams = Common.GetTeams();
        }
        

        onSwitchingView += _OnSwitchingView;

        // Teams passed back from a selection view replace the list just built, carrying over edits
        // not yet saved.
        List<Team> tempTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
        if (tempTeams != null)
            _temporaryTeams = tempTeams;

        // A slot chosen in another view is written into the team at uiTeamIndex. A card change
        // also drops that slot's rune when the card was removed or the rune's usable check fails
        // for the new card.
        TeamSlot targetSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
        if (targetSlot != null)
        {
            if (targetSlot.isCard)
            {
                _temporaryTeams[Game.runtimeData.uiTeamIndex].cards[targetSlot.index] = targetSlot.card;
                if (_temporaryTeams[Game.runtimeData.uiTeamIndex].runes[targetSlot.index] != null)
                {
                    if (targetSlot.card == null || !_temporaryTeams[Game.runtimeData.uiTeamIndex].runes[targetSlot.index].usable(targetSlot.card))
                    {
                        _temporaryTeams[Game.runtimeData.uiTeamIndex].runes[targetSlot.index] = null;
                    }
                }
            }
            if (targetSlot.isRune)
            {
                _temporaryTeams[Game.runtimeData.uiTeamIndex].runes[targetSlot.index] = targetSlot.rune;
            }
        }
        // A whole team passed back replaces the entry at uiTeamIndex through the _currentTeam
        // setter.
        Team tempTeam = data.paramObject<Team>("KEY_TEMPORARY_TEAM");
        if (tempTeam != null)
        {
            _currentTeam = tempTeam;
        }

        SetArrow();
        contentWidth = 640 * scroll_page;
        // The scroll spans contentWidth, and the detect area's collider width is used as the
        // visible width.
        scroll = new iScroll_Horizon(scrollRoot_T.gameObject, contentWidth, detectArea.GetComponent<Collider>().bounds.size.x);
        scroll.OMIT_MOVE_X_LIMIT = 20f;
        // Finger down is taken only from the detect area, while move and up are global, so a drag
        // keeps working after the finger leaves it.
        detectArea.onFingerDown += _OnFingerDown;
        iTouch.onGlobalFingerMove += _OnFingerMove;
        iTouch.onGlobalFingerUp += _OnFingerUp;


        // Restores the last page by placing the scroll root at -640 per page; page 1, for example,
        // starts at x = -640.
        if (Game.runtimeData.IsLocalParameterCacheExist("KEY_TEAM_PANEL"))
        {
            teamIndex = (int)Game.runtimeData.GetLocalParameterCache("KEY_TEAM_PANEL");
            scrollRoot_T.localPosition = new Vector3(-640 * teamIndex, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);
        }
        SetArrow(teamIndex);
    }

    private void _OnFingerDown(Vector2 fingerPos)
    {
        scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
    }

    /// <summary>
    /// Both arrows hide during a drag and are shown again by _OnFingerUp.
    /// </summary>
    private void _OnFingerMove(Vector2 fingerPos)
    {
        R_arrow.Hide();
        L_arrow.Hide();
        scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
    }

    /// <summary>
    /// Picks the page to snap to. A fast move (move delta beyond 30) turns the page in its
    /// direction; failing that, a long drag (up delta beyond 250) does. A positive x goes back a
    /// page and a negative one goes forward. Example: on page 0 an up delta of -300 gives page 1,
    /// while a drag to the right gives -1, which is clamped back to 0.
    /// </summary>
    private void _OnFingerUp()
    {
        scroll.OnFingerUp();

        int targetPage = teamIndex;

        if (Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_Move.x > 0)
                targetPage--;
            else
                targetPage++;
        }
        else if (Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_UP.x > 0)
                targetPage--;
            else
                targetPage++;
        }

        targetPage = Mathf.Clamp(targetPage, 0, scroll_page - 1);
        teamIndex = targetPage;
        
        // Tutorial mode keeps both arrows hidden.
        if (!Game.tutorialMode)
        {
            SetArrow(teamIndex);
        }
        else
        {
            R_arrow.Hide();
            L_arrow.Hide();
        }
        scroll.ResetFingerPostion();
    }

    /// <summary>
    /// Adds the team skill button and blocks it when the current team and helper have no available
    /// team skills.
    /// </summary>
    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        List<TeamSkill> teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);
        // The skill list is taken when the button is tapped, so the dialog shows the skills of
        // the current team and helper.
        titleBar.EnableButton(Locale.t("LABEL_448"), MenuTitleBar.ButtonType.TEAMSKILL, () => { _ShowTeamSkills(Team.GetAvailableTeamSkills(_currentTeam, _currentHelper)); }, 0);
        titleBar.button.SetBlocked(teamSkills.Count <= 0);
    }

    /// <summary>
    /// When any inventory is full, InventoryRequire is shown and entry is refused; its callback
    /// switches back to this view with the same data. Otherwise guild warfare mode is enabled, the
    /// info objects are shown and all panels are refreshed before entering.
    /// </summary>
    public override bool ShouldEnterScene()
    {
        if (Game.runtimeData.user.inventory.isAnyOneFull)
        {
            new InventoryRequire(() => { ViewController.SwitchView(viewIdentifier, _viewData); });
            return false;
        }
        else
        {
            GuildWarfareManager.GetInstance().isEnabled = true;
            TeamInfo.SetActive(true);
            RuneInfo.SetActive(true);
            _ReloadViewData();

            return base.ShouldEnterScene();
        }
    }

    public override float OnEnter()
    {
        List<TeamSkill> teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);
        // Places the footer container above the bottom safe area by the height of the footer's
        // renderer; reading footerInfoPanel loads the prefab if it is not loaded yet.
        footerInfoPanelContainer_T.position = new Vector3(footerInfoPanelContainer_T.position.x, Common.SCREEN_SAFE_AREA_BOTTOM + footerInfoPanel.gameObject.GetComponent<Renderer>().bounds.size.y, footerInfoPanelContainer_T.position.z);

        return base.OnEnter();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        
        // Returns to the view named in the incoming data, or to floor selection when none was
        // given.
        ViewController.SwitchView((_viewData.backViewIndex != ViewIndex.NONE) ? _viewData.backViewIndex : ViewIndex.PARTY_MODE_FLOOR_SELECT);

        base.BackPressed();
    }

    /// <summary>
    /// Slots 0 to 4 are team cards and open the teammate picker; any other index opens the helper
    /// picker. Both carry the full team list so edits made here are not lost.
    /// </summary>
    public void OnTeamTap(int index, Card card)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

        ViewData viewData = new ViewData();
        if (index < 5)
        {
            viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
            viewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(index, card));
            if (_currentTeam != null)
            {
                // True when the tapped slot holds a card and the team count is below 2, e.g. a
                // team holding only its leader.
                bool isLast = (_currentTeam.cards[index] != null && _currentTeam.count < 2);
                viewData.setParamObject("KEY_LAST_OF_TEAM", isLast);
            }

            ViewController.SwitchView(ViewIndex.PARTY_MODE_SELECT_SINGLE_ATTACK_TEAMMATE, viewData);
        }
        else
        {
            viewData.backViewIndex = ViewIndex.PARTY_MODE_SELECT_TEAM;
            viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
            viewData.setParamObject("KEY_HELPERLIST", PartyModeManager.GetInstance().helpers);
            ViewController.SwitchView(ViewIndex.PARTY_MODE_SELECT_HELPER, viewData);
        }
    }
    public void OnRuneTap(int index, Rune rune)
    {
        // Ignored while the scroll is moving, so a swipe does not open the picker, and for slots
        // past 4. _OnSwitchingView is unsubscribed first, so leaving for the rune view neither
        // checks nor saves the teams; Setup subscribes it again when the view comes back.
        if (!scroll.moving && index < 5)
        {
            onSwitchingView -= _OnSwitchingView;
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

            ViewData viewData = new ViewData();

            viewData.backViewIndex = ViewIndex.PARTY_MODE_SELECT_TEAM;
            viewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
            viewData.setParamObject("KEY_TEMPORARY_TEAM", _currentTeam);
            viewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(index, rune));
            // The helper list from the incoming data is forwarded only when present.
            List<Helper> helpers = _viewData.paramObject<List<Helper>>("KEY_HELPERLIST");
            if (helpers != null)
            {
                viewData.setParamObject("KEY_HELPERLIST", helpers);
            }
            ViewController.SwitchView(ViewIndex.RUNES_SELECTION_SINGLE, viewData);
        }
    }

    public void SetupHelperWarning()
    {
        // The warning effect plays while no helper is chosen and is cleared once one is.
        if (_currentHelper == null)
        {
            warning_PS.Play();
        }
        else
        {
            warning_PS.Clear();
            warning_PS.Stop();
        }
    }

    /// <summary>
    /// Refreshes every panel from _currentTeam and _currentHelper, and is called again by the
    /// selector's callback after each team change. _currentTeam is dereferenced directly, so it
    /// must not be null here.
    /// </summary>
    public void _ReloadViewData()
    {
        SetupHelperWarning();
        dataPanel.Setup(Game.runtimeData.user, _currentTeam, _currentHelper);

        fullTeamPanel.Setup(_currentTeam, 
                            _currentHelper,
                            OnTeamTap);
        fullTeamPanel.ValidateGuildWarfareTeam();

        runePanel.Setup(_currentTeam, true, _currentHelper, _currentHelperRune, OnRuneTap);

        teamSkillsPanel.Setup(_currentTeam.leaderCard, _currentHelper);
        runeSkillsPanel.Setup(_currentTeam.leaderRune, _currentHelperRune);

        _ReloadFooter(_currentTeam, _currentHelper);

        List<TeamSkill> teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);
        titleBar.button.SetBlocked(teamSkills.Count <= 0);

        if (!selectionPanelSetup)
        {
            selectionPanelSetup = true;
            selectionPanel.Setup(_temporaryTeams, Game.runtimeData.uiTeamIndex, (int index) => {
                // An index past the regular teams (e.g. 3 with three teams) selects the extra
                // team. Any other index is stored as uiTeamIndex and passed to the game as index +
                // 1.
                if(index + 1 > _temporaryTeams.Count)
                {
                    useExtraTeam = true;
                    //didn't actually change the index since this is the override team, not a regular team
                }
                else
                {
                    useExtraTeam = false;
                    Game.runtimeData.uiTeamIndex = index;
                    Game.SetCurrentTeamIndex(index + 1, false);
                }
                _ReloadViewData();
            }, _extraTeam);
        }
    }

    /// <summary>
    /// The tap handler captures the team and helper passed in, so the footer has to be rebuilt
    /// through _ReloadViewData whenever they change. With no helper, a message dialog is shown
    /// instead of entering battle.
    /// </summary>
    private void _ReloadFooter(Team currentTeam, Card helperCard)
    {
        footerInfoPanel.Setup(Game.runtimeData.currentStage, Game.runtimeData.currentFloor, currentTeam, helperCard);
        footerInfoPanel.button.SetUp(Locale.t("MENU_21"));
        footerInfoPanel.button.onTap = () => {
            if (helperCard == null)
            {
                DialogBuilder db = new DialogBuilder();
                db.SetMessage(Locale.t("LABEL_565"));
                db.AddButton(Locale.t("LABEL_OK"), null);
                db.Show();
            }
            else
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                OnEnterBattle(currentTeam, helperCard);
            }
        };
    }

    //打仗
    public void OnEnterBattle(Team currentTeam, Card helperCard)
    {

        // With the extra team, its helper and team become the selected helper and override team
        // and the override flag is set; otherwise the flag is cleared. The team index is set
        // before the checks run. A team with no leader gets a dialog, and a regular team whose
        // total cost exceeds the user's team size is offered a switch to the team tab. Only teams
        // that pass both checks go on to battle.
        if (useExtraTeam)
        {
            Game.SetCurrentSelectedHelper(new Helper { helperCard = _extraHelper });
            if(Game.runtimeData.currentSelectedHelper != null)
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
        Game.SetCurrentTeamIndex(currentTeam.index, false);
        string msg = string.Empty;
        if (currentTeam.leaderCard == null)
        {
            new DialogBuilder(Locale.t("DIALOG_58")).Show();
        }
        else if (!useExtraTeam && currentTeam.totalCost > Game.runtimeData.user.teamSize)
        {
            PresetDialog.Create.PlayConfirm_Out_Of_Team_Cost(() => { ViewController.SwitchView(ViewIndex.TEAM_TAB_TEAM); }).Show();
        }
        else
        {
            _OnEnterSuccessPassLimitation(currentTeam, helperCard);
        }
    }

    /// <summary>
    /// keepOverrideTeam is set before switching so ShouldExitScene keeps the override team. The
    /// switch callback clears gamePlayDataReady, sets zone, floor and stage from the manager's
    /// selected floor, and requests floor entry. It calls Core.GamePlayEnter right after that
    /// request, while the data-ready flag and isInGameplay are set only in the entry callback.
    /// </summary>
    private void _OnEnterSuccessPassLimitation(Team currentTeam, Card helperCard)
    {
        
        keepOverrideTeam = true;
        MenuLayer.DisableHelperTouchAction();
        ViewController.SwitchView(() => {
            Game.runtimeData.enterGameplayLoadingFlag = true;
            Game.NetworkWaiting();
            Core.gamePlayDataReady = false;
            Floor floor = PartyModeManager.GetInstance().GetSelectedFloor();
            Game.SetCurrentZone(33, false);
            Game.SetCurrentFloor(floor, false);
            Game.SetCurrentStage(floor.stage, false);
            Game.EnterCurrentFloor(delegate (GameJSON.FloorEnter.Data data)
            {
                WorldMap_HelperSelection_View._storedPosition = 0f;
                Core.gamePlayDataReady = true;
                PartyModeManager.GetInstance().isInGameplay = true;
            }, Game.runtimeData.isEnteringMissionFloor, false, Game.runtimeData.isEnteringUltimateEvolveFloor);
            Core.GamePlayEnter();
            
        });
    }

    /// <summary>
    /// Builds a card icon labelled with its monster id. A long tap opens the card view, moving any
    /// open PopUpDialog to z -7800 while it is up and back to -9500 when it closes.
    /// </summary>
    private GameObject _GetCardIconForDialog(Card card)
    {
        GridViewDataCardIcon gvdci = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        gvdci.transform.localScale = Vector3.one;
        gvdci.Setup();
        DataCardIcon dci = new DataCardIcon(card);
        dci.SetInitAction((DataCardIcon data, GridViewDataCardIcon prefab) =>
        {
            List<string> topText = new List<string>();
            topText.Add(Locale.t("LABEL_47", new object[] { "@num", data.card.monsterId }));
            prefab.SetBotTextForMask(topText.ToArray(), FontStyle.Normal);
        });
        gvdci.Init(dci);
        gvdci.cardIcon.CleanLongTap();
        gvdci.onLongTap = () => {
            if (PopUpDialog.instance != null)
                PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -7800f);
            CardView uv = CardViewController.PopUp(card, (iMonoBehaviour)gvdci, delegate
            {
            }, delegate
            {
                if (PopUpDialog.instance != null)
                    PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -9500f);
            });
        };
        return gvdci.gameObject;
    }
    public override float OnExit()
    {
        // Hides the team selector as the view exits.
        selectionPanel.gameObject.SetActive(false);
        return base.OnExit();
    }
    public override bool ShouldExitScene()
    {
        // Resets the override team unless battle entry asked to keep it, then hides the info
        // objects and caches the swipe page under "KEY_TEAM_PANEL" for the next Setup.
        if (!keepOverrideTeam)
        {
            Game.ResetOverrideTeam();
        }
        TeamInfo.SetActive(false);
        RuneInfo.SetActive(false);
        Game.runtimeData.SetLocalParameterCache("KEY_TEAM_PANEL", teamIndex);
        if(Arrow.instance != null)
        {
            Arrow.instance.Kill();
        }

        return base.ShouldExitScene();
    }

    public override void OnExitDidFinish()
    {
        // Outside tutorial mode, the global touch handlers are removed and the game's team index
        // is set to uiTeamIndex + 1. In every mode the index is kept as storedUiTeamIndex, which
        // Setup restores.
        if (!Game.tutorialMode)
        {
            iTouch.onGlobalFingerMove -= _OnFingerMove;
            iTouch.onGlobalFingerUp -= _OnFingerUp;
            Game.SetCurrentTeamIndex(Game.runtimeData.uiTeamIndex + 1);
        }
        Game.runtimeData.storedUiTeamIndex = Game.runtimeData.uiTeamIndex;
        base.OnExitDidFinish();
    }
    private void _OnSwitchingView()
    {
        // Runs when the view switches away. If nothing changed, it only releases
        // ViewController.waiting. If no team has a leader, or a team exceeds the user's cost
        // limit, a dialog is shown and OK reopens this view; in the over-cost case uiTeamIndex is
        // first pointed at the offending team. Teams that pass are saved, and waiting is released
        // once saving completes.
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
            DialogBuilder db = new DialogBuilder();
            db.SetMessage(Locale.t("DIALOG_20"));
            db.AddButton(Locale.t("LABEL_OK"), () => {
                Game.runtimeData.teamChanged = false;
                ViewController.waiting = false;
                ViewController.SwitchView(viewIdentifier, _viewData);
            });
            db.Show();
            return;
        }

        if (_isTeamOverCost() != -1)
        {
            Game.runtimeData.uiTeamIndex = _isTeamOverCost();
            DialogBuilder db = new DialogBuilder();
            db.SetTitle(Locale.t("DIALOG_67"));
            db.AddButton(Locale.t("LABEL_OK"), () => {
                Game.runtimeData.teamChanged = false;
                ViewController.waiting = false;
                ViewController.SwitchView(viewIdentifier, viewData);
            });
            db.Show();
            return;
        }

        Game.SaveTeams(_temporaryTeams,
                        () => {
                            Game.runtimeData.teamChanged = false;
                            ViewController.waiting = false;
                        });
    }
    private void Update()
    {
        if (scroll != null && !autoMoving)
        {
            // Pulls the scroll toward the current page's position, -640 per page.
            scroll.OnUpdate(-640 * teamIndex);
        }
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
        // Marks the selector ready only after the base enter sequence finishes.
        selectionPanel.SetupCompleted = true;
    }

    /// <summary>
    /// Adds one text block per skill, with special event skills in yellow, each followed by a blank
    /// line.
    /// </summary>
    private void _ShowTeamSkills(List<TeamSkill> teamSkills)
    {
        DialogBuilder db = new DialogBuilder();

        db.SetTitle(Locale.t("LABEL_448"));

        foreach (TeamSkill teamSkill in teamSkills)
        {
            GameObject Dialog_Text_Mesh_GO = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, -10000), Quaternion.identity);
            TextContent textContent = Dialog_Text_Mesh_GO.GetComponent<TextContent>();
            if (teamSkill.isSpecialEventSkill)
            {
                textContent.Text = "<color=yellow>" + teamSkill.description + "</color>\n\n";
            }
            else
            {
                textContent.Text = teamSkill.description + "\n\n";
            }
            db.AddLinearSubView_V(Dialog_Text_Mesh_GO);
        }
        db.AddButton(Locale.t("LABEL_OK"), null);
        db.linearSubViewScrollTriggerHeight = PopUpDialogScrollTriggerHeight;
        db.Show();
    }

    private void _ShowSpecialTarget(SpecialTarget[] specialTargets)
    {
        DialogBuilder db = new DialogBuilder();
        db.SetTitle(Locale.t("LABEL_527"));

        // The prefab is loaded from Resources once and instantiated for each target, showing its
        // name, description and finished state.
        GameObject gameObject = (Resources.Load("Prefabs/SpecialTargetDialog_Box") as GameObject);
        for (int i = 0; i < specialTargets.Length; i++)
        {
            SpecialTargetDialog_Box specialTargetDialogBox = GameObject.Instantiate(gameObject).GetComponent<SpecialTargetDialog_Box>();
            specialTargetDialogBox.Setup(specialTargets[i].Name(), specialTargets[i].Description(), specialTargets[i].IsFinished());
            db.AddLinearSubView_V(specialTargetDialogBox.gameObject);
        }
        db.AddButton(Locale.t("LABEL_OK"), null);
        db.Show();
    }

    public void SetArrow()
    {
        // Flashes both arrows.
        L_arrow.Flash();
        R_arrow.Flash();
    }

    public void SetArrow(int curPageIndex)
    {
        // Page 0 shows only the right arrow, the last page (1 with two pages) only the left, and
        // any page between shows both.
        if (curPageIndex == 0)
        {
            L_arrow.Hide();
            R_arrow.Show();
        }
        else if (curPageIndex >= scroll_page -1)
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
    /// Shows the reminder text with a heartbeat animation, which DisableReminder hides and stops.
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

    //檢查塞尬是否更動
    private bool _ShouldUpdateTeam()
    {
        // Compares the working list with the saved teams. When the last working team has no cards
        // it counts as an extra entry, so the working list may be one longer: 5 saved teams and 6
        // working ones ending in an empty team count as equal. Each saved team is then compared
        // slot by slot on card count, card ids and rune ids, and a card or rune present on one
        // side only counts as a change.
        Team[] teams = Common.GetTeams().ToArray();
        if (_temporaryTeams.Last().haveCards)
        {
            if (teams.Count() != _temporaryTeams.Count())
            {
                return true;
            }
        }
        else
        {
            if (teams.Count() != _temporaryTeams.Count() - 1)
            {
                return true;
            }
        }
        for (int i = 0; i < teams.Count(); i++)
        {
            if (teams[i].count != _temporaryTeams[i].count)
            {
                return true;
            }
            for (int j = 0; j < 5; j++)
            {
                if (teams[i].cards[j] != null && _temporaryTeams[i].cards[j] == null)
                {
                    return true;
                }
                else if (teams[i].cards[j] == null && _temporaryTeams[i].cards[j] != null)
                {
                    return true;
                }
                else if (teams[i].cards[j] != null && _temporaryTeams[i].cards[j] != null && teams[i].cards[j].cardId != _temporaryTeams[i].cards[j].cardId)
                {
                    return true;
                }
                if (teams[i].runes[j] != null && _temporaryTeams[i].runes[j] == null)
                {
                    return true;
                }
                else if (teams[i].runes[j] == null && _temporaryTeams[i].runes[j] != null)
                {
                    return true;
                }
                else if (teams[i].runes[j] != null && _temporaryTeams[i].runes[j] != null && teams[i].runes[j].runeId != _temporaryTeams[i].runes[j].runeId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool _isMissingLeader()
    {
        // True only when no team in the working list has a leader; one team with a leader is
        // enough.
        foreach (Team team in _temporaryTeams)
        {
            if (team.leaderCard != null)
                return false;
        }
        return true;
    }

    private int _isTeamOverCost()
    {
        int i = 0;
        // Returns the index of the first team whose total cost exceeds the user's team size, or -1
        // when none does.
        foreach (Team team in _temporaryTeams)
        {
            if (team.totalCost > Game.runtimeData.user.teamSize)
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    private TestScenario.Name myCurrentTestScenario;

    public TestScenario.Name GetCurrentTestScenario()
    {
        return myCurrentTestScenario;
    }


    public string GetSupplementaryInfoIfAvailable()
    {
        // Labels the screen with the current stage and floor names, joined by a slash.
        return Game.runtimeData.currentStage.name + "/" + Game.runtimeData.currentFloor.name;
    }

    public void ResponseToProfiler()
    {
    }
}
