using UnityEngine;
using TOS;
using System.Collections.Generic;
using System;
using System.Linq;
#if UNITY_IOS || UNITY_WEBGL || UNITY_ANDROID
using Firebase.Messaging;
#endif
using static GameState;
using ResourcesManager;
using static PresetDialog;
using static PresetAnimation;
using TOSProfiler;
using static GameJSON.FloorEnter;

public class GuildWarfare_SelectTeam_View : GuildWarfare_View, TOSProfiler.IProfilingDelegate
{
    #region Views

    public UnityEngine.Transform footerInfoPanelContainer_T;
    GuildWarfare_PlayConfirmFooterPanel _footerInfoPanel;
    public GuildWarfare_PlayConfirmFooterPanel footerInfoPanel
    {
        get
        {
            if (_footerInfoPanel == null)
                _footerInfoPanel = PrefabLoader.Load<GuildWarfare_PlayConfirmFooterPanel>(PrefabLoader.ID.GuildWarfare_PlayConfirmFooterPanel_Prefab, footerInfoPanelContainer_T);            
            return _footerInfoPanel;
        }
    }

    public UnityEngine.Transform fullTeamPanelContainer_T;
    TeamViewFullTeamPanel _fullTeamPanel;
    public TeamViewFullTeamPanel fullTeamPanel
    {
        get
        {
            if (_fullTeamPanel == null)
                _fullTeamPanel = PrefabLoader.Load<TeamViewFullTeamPanel>(PrefabLoader.ID.TeamFullTeamPanel_Prefab, fullTeamPanelContainer_T);
            return _fullTeamPanel;
        }
    }

    public UnityEngine.Transform selectionPanelContainer_T;
    TeamViewSelectionPanel _selectionPanel;
    public TeamViewSelectionPanel selectionPanel
    {
        get
        {
            if (_selectionPanel == null)
                _selectionPanel = PrefabLoader.Load<TeamViewSelectionPanel>(PrefabLoader.ID.TeamSelectionPanel_Prefab, selectionPanelContainer_T);            
            return _selectionPanel;
        }
    }

    public UnityEngine.Transform dataPanelContainer_T;
    TeamViewDataPanel _dataPanel;
    public TeamViewDataPanel dataPanel
    {
        get
        {
            if (_dataPanel == null)
                _dataPanel = PrefabLoader.Load<TeamViewDataPanel>(PrefabLoader.ID.TeamDataPanel_Prefab, dataPanelContainer_T);
            return _dataPanel;
        }
    }

    public UnityEngine.Transform runePanelContainer_T;
    RuneViewFullTeamPanel _runePanel;
    public RuneViewFullTeamPanel runePanel
    {
        get
        {
            if (_runePanel == null)
                _runePanel = PrefabLoader.Load<RuneViewFullTeamPanel>(PrefabLoader.ID.RuneFullTeamPanel_Prefab, runePanelContainer_T);
            return _runePanel;
        }
    }

    public Button detectArea;
    public SimpleMovementObject L_arrow;
    public SimpleMovementObject R_arrow;
    public UnityEngine.ParticleSystem warning_PS;

    #endregion

    public float PopUpDialogScrollTriggerHeight = 400.0f;
    public TextContent teamModeRemind_TC;

    View.ViewData _viewData = new View.ViewData();

    public List<Team> _temporaryTeams;

    int scroll_page = 2;

    public  Transform scrollRoot_T;
    int teamIndex;
    bool keepOverrideTeam;
    bool autoMoving;

    float QUICK_MOVE_LIMIT = 30f;
    float MOVE_LIMIT = 250f;

    float buffer = Common.WORLDMAP_PLAYCONFIRM_BUFFER_Y;

    iScroll_Horizon scroll;
    float contentWidth;
    float lastPos;

    public UnityEngine.GameObject TeamInfo;
    public UnityEngine.GameObject RuneInfo;

    public TeamViewSkillsPanel teamSkillsPanel;
    public TeamViewSkillsPanel runeSkillsPanel;

    bool selectionPanelSetup;
    bool useExtraTeam;
    Team _extraTeam;
    Card _extraHelper;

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
        set
        {
            _temporaryTeams[Game.runtimeData.uiTeamIndex] = value;
        }
    }
    Card _currentHelper
    {
        get
        {
            if(Game.runtimeData.currentSelectedHelper != null)
                return Game.runtimeData.currentSelectedHelper.helperCard;

            return null;
        }
    }

    Rune _currentHelperRune
    {
        get
        {
            if (useExtraTeam)
            {
                List<GameJSON.SuggestedTeamInfo> entry = Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId];
                if (entry != null)
                {
                    if (entry[5].dragonId > 0)
                    {
                        Rune rune = new Rune(entry[5].dragonId);
                        return rune;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            return Game.runtimeData.currentSelectedHelper == null ? null : Game.runtimeData.currentSelectedHelper.helperRune;
        }
    }

    public override void Setup(View.ViewData data = null)
    {
        mainContainer.transform.localPosition = new UnityEngine.Vector3(mainContainer.transform.localPosition.x, mainContainer.transform.localPosition.y + buffer, mainContainer.transform.localPosition.z);
        base.Setup(data);
        _titleName = Locale.t("MENU_20");

        _viewData = data;

        if ((ViewController.currentViewIndex != ViewIndex.GUILD_WARFARE_SELECT_HELPER && ViewController.currentViewIndex != ViewIndex.GUILD_WARFARE_SELECT_SINGLE_ATTACK_TEAMMATE))
            Game.SetCurrentSelectedHelper(null);

        Game.runtimeData.uiTeamIndex = Game.runtimeData.storedUiTeamIndex;

        if (Game.runtimeData.overrideTeam.haveCards)
        {
            _temporaryTeams = new List<Team>();
            _temporaryTeams.Add(Game.runtimeData.overrideTeam);
        }
        else
        {
            _temporaryTeams = TOS.Common.GetTeams();
        }

        onSwitchingView += _OnSwitchingView;

        // If another view want to overwrite our team
        // Override the temporary teams with preset
        List<Team> presetTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
        if (presetTeams != null)
        {
            _temporaryTeams = presetTeams;
        }

        TeamSlot targetSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
        if(targetSlot != null)
        {
            if(targetSlot.isCard)
            {
                _temporaryTeams[Game.runtimeData.uiTeamIndex].cards[targetSlot.index] = targetSlot.card;
                if (_temporaryTeams[Game.runtimeData.uiTeamIndex].runes[targetSlot.index] != null)
                {
                    if (targetSlot.card == null || !_temporaryTeams[Game.runtimeData.uiTeamIndex].runes[targetSlot.index].usable(targetSlot.card))
                        _temporaryTeams[Game.runtimeData.uiTeamIndex].runes[targetSlot.index] = null;
                }

            }
            if (targetSlot.isRune)
            {
                _temporaryTeams[Game.runtimeData.uiTeamIndex].runes[targetSlot.index] = targetSlot.rune;
            }
        }

        Team targetTeam = data.paramObject<Team>("KEY_TEMPORARY_TEAM");
        if (targetTeam != null) 
        {
            _currentTeam = targetTeam;
        }

        SetArrow();

        float view_width = 640;
        contentWidth = view_width * scroll_page;

        Collider detectCollider = detectArea.GetComponent<Collider>();
        scroll = new iScroll_Horizon(scrollRoot_T.gameObject, contentWidth, detectCollider.bounds.size.x);
        scroll.OMIT_MOVE_X_LIMIT = 20f;
        detectArea.onFingerDown += _OnFingerDown;
        iTouch.onGlobalFingerMove += _OnFingerMove;
        iTouch.onGlobalFingerUp += _OnFingerUp;

        if (Game.runtimeData.IsLocalParameterCacheExist("KEY_TEAM_PANEL"))
        {
            teamIndex = (int)Game.runtimeData.GetLocalParameterCache("KEY_TEAM_PANEL");
            scrollRoot_T.localPosition = new UnityEngine.Vector3((-view_width) * teamIndex, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);
        }
            
        SetArrow(teamIndex);
    }

    void _OnFingerDown(UnityEngine.Vector2 fingerPos)
    {
        scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
    }

    void _OnFingerMove(UnityEngine.Vector2 fingerPos)
    {
        R_arrow.Hide();
        L_arrow.Hide();

        scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
    }

    void _OnFingerUp()
    {
        scroll.OnFingerUp();

        int targetPageIndex = teamIndex;
        if (UnityEngine.Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_Move.x > 0)
                targetPageIndex--;
            else
                targetPageIndex++;
        }
        else if (UnityEngine.Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_UP.x > 0)
                targetPageIndex--;
            else
                targetPageIndex++;
        }
            
        targetPageIndex = UnityEngine.Mathf.Clamp(targetPageIndex, 0, scroll_page - 1);

        teamIndex = targetPageIndex;

        if (!Game.tutorialMode)
            SetArrow(teamIndex);
        else
        {
            R_arrow.Hide();
            L_arrow.Hide();
        }
        scroll.ResetFingerPostion();
    }

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();

        List<TeamSkill> teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);

        titleBar.EnableButton(Locale.t("LABEL_448"), TOS.MenuTitleBar.ButtonType.TEAMSKILL, () =>
        {
            _ShowTeamSkills(Team.GetAvailableTeamSkills(_currentTeam, _currentHelper));
        });

        titleBar.button.SetBlocked(teamSkills.Count <= 0);
    }

    public override bool ShouldEnterScene()
    {
        if (Game.runtimeData.user.inventory.isAnyOneFull)
        {
            new InventoryRequire(() => 
            {
                ViewController.SwitchView(viewIdentifier, _viewData);
            });
            
            return false;
        }

        GuildWarfareManager.GetInstance().isEnabled = true;

        TeamInfo.SetActive(true);
        RuneInfo.SetActive(true);
        _ReloadViewData();
        return base.ShouldEnterScene();
    }

    public override float OnEnter()
    {
        
        List<TeamSkill> teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);

        return base.OnEnter();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);

        ViewController.SwitchView(_viewData.backViewIndex != ViewIndex.NONE ? _viewData.backViewIndex : ViewIndex.GUILD_WARFARE_FLOOR);
        base.BackPressed();
    }


    public void OnTeamTap(int index, Card card)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

        View.ViewData data = new View.ViewData();

        if (index < 5)
        {

            data.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);

            data.setParamObject("KEY_TARGET_SLOT", new TeamSlot(index, card));

            if (_currentTeam != null)
            {
                bool last_card = (_currentTeam.cards[index] != null && _currentTeam.count < 2) ? true : false;

                 data.setParamObject("KEY_LAST_OF_TEAM", last_card);
            }

            ViewController.SwitchView(ViewIndex.GUILD_WARFARE_SELECT_SINGLE_ATTACK_TEAMMATE, data);

        }
        else
        {
            data.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);

			data.setParamObject("KEY_HELPERLIST",GuildWarfareManager.GetInstance().helpers);

            ViewController.SwitchView(ViewIndex.GUILD_WARFARE_SELECT_HELPER, data);
        }



    }

    public void OnRuneTap(int index, Rune rune)
    {
        if (scroll.moving)
            return;

        if (index >= 5)
            return;

        onSwitchingView -= _OnSwitchingView;

        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

        View.ViewData data = new View.ViewData();

        data.backViewIndex = ViewIndex.GUILD_WARFARE_SELECT_TEAM;

        data.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);

        data.setParamObject("KEY_TEMPORARY_TEAM", _currentTeam);

        data.setParamObject("KEY_TARGET_SLOT", new TeamSlot(index, rune));

		List<Helper> helperlist = _viewData.paramObject<List<Helper>>("KEY_HELPERLIST");
		if(helperlist!=null)
		data.setParamObject("KEY_HELPERLIST",helperlist);

        ViewController.SwitchView(ViewIndex.RUNES_SELECTION_SINGLE, data);
    }

    public void SetupHelperWarning()
    {
        if(_currentHelper == null)
            warning_PS.Play();
        else
        {
            warning_PS.Clear();
            warning_PS.Stop();
        }
    }

    public void _ReloadViewData()
    {
        SetupHelperWarning();

        dataPanel.Setup(Game.runtimeData.user, _currentTeam, _currentHelper);
        fullTeamPanel.Setup(_currentTeam, _currentHelper, OnTeamTap);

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
            selectionPanel.Setup(_temporaryTeams, Game.runtimeData.uiTeamIndex, index =>
            {
                if (index + 1 > _temporaryTeams.Count)
                    useExtraTeam = true;
                else
                {
                    useExtraTeam = false;
                    Game.runtimeData.uiTeamIndex = index;
                    Game.SetCurrentTeamIndex(index + 1);
                }

                _ReloadViewData();
            }, _extraTeam);
        }
    }

    void _ReloadFooter(Team currentTeam, Card helperCard)
    {
        footerInfoPanel.Setup();

        footerInfoPanel.button.SetUp(Locale.t("MENU_21"), "dialog_short_btn", string.Empty, "dialog_short_btn_hover");
        footerInfoPanel.button.onTap = () => 
        {
            if (helperCard != null)
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                OnEnterBattle(currentTeam, helperCard);
                
            }
            else
            {
                DialogBuilder dialog = new DialogBuilder();
                dialog.SetMessage(Locale.t("LABEL_565"));
                dialog.AddButton(Locale.t("LABEL_OK"));
                dialog.Show();
            }
            
        };

    }



    public void OnEnterBattle(Team currentTeam, Card helperCard)
    {
        if (useExtraTeam)
        {
            Game.SetCurrentSelectedHelper(new Helper { helperCard = _extraHelper});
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
        
        Game.SetCurrentTeamIndex(currentTeam.index);

        string errorMsg = string.Empty;

        if (currentTeam.leaderCard == null)
        {
            new DialogBuilder(Locale.t("DIALOG_58")).Show();
        }
        else if (!GuildWarfareManager.GetInstance().ValidateTeam(currentTeam, helperCard, out errorMsg))
        {
            new DialogBuilder(errorMsg).Show();
        }
        else if (!useExtraTeam && currentTeam.totalCost > Game.runtimeData.user.teamSize)
        {
            PresetDialog.Create.PlayConfirm_Out_Of_Team_Cost(() => 
            {
                ViewController.SwitchView(ViewIndex.TEAM_TAB_TEAM, null, null);
            }).Show();
        }
        else
        {
            _OnEnterSuccessPassLimitation(currentTeam, helperCard);
        }
    }

    void _OnEnterSuccessPassLimitation(Team currentTeam, Card helperCard)
    {
        keepOverrideTeam = true;
        MenuLayer.DisableHelperTouchAction();
        ViewController.SwitchView(() =>
        {
            Game.runtimeData.enterGameplayLoadingFlag = true;
            Game.NetworkWaiting();
            Core.gamePlayDataReady = false;
			Floor selectedfloor = GuildWarfareManager.GetInstance().GetSelectedFloor();
            Game.SetCurrentZone(29);
			Game.SetCurrentFloor(selectedfloor);
			Game.SetCurrentStage(selectedfloor.stage);
            Game.EnterCurrentFloor((data) => 
            {
                WorldMap_HelperSelection_View._storedPosition = 0.0f;
                Core.gamePlayDataReady = true;
                
            }, Game.runtimeData.isEnteringMissionFloor, false, Game.runtimeData.isEnteringUltimateEvolveFloor);
            Debug.Log("entering guildwarfare:  usergroup: " +
                GuildWarfareManager.GetInstance().warfareUser.userGroup+ "    defenseBaseScore: "+
                GuildWarfareManager.GetInstance().warfareUser.defenseBaseScore+ "  defenseDamagePoint: "+
                GuildWarfareManager.GetInstance().warfareUser.defenseDamagePoint+ "   bonusEndTime: "+ 
                GuildWarfareManager.GetInstance().warfareUser.bonusEndTime+ "   attackWavePoint: "+
                GuildWarfareManager.GetInstance().warfareUser.attackWavePoint+" floorId: "+Game.runtimeData.currentFloor.floorId + " index of floor: "+Array.IndexOf(GuildWarfareManager.GetInstance().warfareDetail.floorList.Select(f=>f.Split('|')[0]).ToArray(), Game.runtimeData.currentFloor.floorId.ToString()));
            GuildWarfareManager.GetInstance().currentUserGroupId = GuildWarfareManager.GetInstance().warfareUser.userGroup;
            GuildWarfareManager.GetInstance().currentDefenseBaseScore = GuildWarfareManager.GetInstance().warfareUser.defenseBaseScore;
            GuildWarfareManager.GetInstance().currentDefenseDamagePoint = GuildWarfareManager.GetInstance().warfareUser.defenseDamagePoint;

            GuildWarfareManager.GetInstance().previousBonusTime = GuildWarfareManager.GetInstance().warfareUser.bonusEndTime;
            GuildWarfareManager.GetInstance().currentAttackWavePoint = GuildWarfareManager.GetInstance().warfareUser.attackWavePoint;

            GuildWarfareManager.GetInstance().isDefenseMode = Array.IndexOf(GuildWarfareManager.GetInstance().warfareDetail.floorList.Select(f => f.Split('|')[0]).ToArray(), Game.runtimeData.currentFloor.floorId.ToString()) >= (10+(GuildWarfareManager.GetInstance().currentUserGroupId-1)*5)&& Array.IndexOf(GuildWarfareManager.GetInstance().warfareDetail.floorList.Select(f => f.Split('|')[0]).ToArray(), Game.runtimeData.currentFloor.floorId.ToString()) < (15 + (GuildWarfareManager.GetInstance().currentUserGroupId - 1) * 5);

            GuildWarfareManager.GetInstance().previousSoulAmount = Game.runtimeData.user.soul;

            Core.GamePlayEnter();
        });

    }

    GameObject _GetCardIconForDialog(Card card)
    {
        GridViewDataCardIcon gridViewDataCardIcon = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        gridViewDataCardIcon.transform.localScale = UnityEngine.Vector3.one;
        gridViewDataCardIcon.Setup();

        var cardData = new DataCardIcon(card);
        cardData.SetInitAction((data, prefab) =>
        {
            List<string> texts = new List<string>();
            texts.Add(Locale.t("LABEL_47", "@num", data.card.monsterId));
            prefab.SetBotTextForMask(texts.ToArray(), FontStyle.Normal);
        });

        gridViewDataCardIcon.Init(cardData);
        gridViewDataCardIcon.cardIcon.CleanLongTap();
        gridViewDataCardIcon.onLongTap = () =>
        {
            if (PopUpDialog.instance != null)
            {
                var lP = PopUpDialog.instance.transform.localPosition;
                PopUpDialog.instance.transform.localPosition = new UnityEngine.Vector3(lP.x, lP.y, -7800f);
            }

            var cardView = CardViewController.PopUp(card, gridViewDataCardIcon, () =>
            {
                
            }, () => 
            {
                if (PopUpDialog.instance != null)
                {
                    var lP = PopUpDialog.instance.transform.localPosition;
                    PopUpDialog.instance.transform.localPosition = new UnityEngine.Vector3(lP.x, lP.y, -9500f);
                }
            });
        };

        return gridViewDataCardIcon.gameObject;
    }

    public override float OnExit()
    {
        selectionPanel.gameObject.SetActive(false);
        return base.OnExit();
    }

    public override bool ShouldExitScene()
    {
        GuildWarfareManager.GetInstance().isEnabled = false;

        if (!keepOverrideTeam)
        {
            Game.ResetOverrideTeam();
        }
        TeamInfo.SetActive(false);
        RuneInfo.SetActive(false);

        Game.runtimeData.SetLocalParameterCache("KEY_TEAM_PANEL", teamIndex);
        if (Arrow.instance != null)
            Arrow.instance.Kill();

        return base.ShouldExitScene();
    }

    public override void OnExitDidFinish()
    {
        if (!Game.tutorialMode)
        {
            iTouch.onGlobalFingerMove -= _OnFingerMove;
            iTouch.onGlobalFingerUp -= _OnFingerUp;
            Game.SetCurrentTeamIndex(Game.runtimeData.uiTeamIndex + 1);
        }

        Game.runtimeData.storedUiTeamIndex = Game.runtimeData.uiTeamIndex;

        GuildWarfareManager.GetInstance().isEnabled = false;

        base.OnExitDidFinish();
    }

    void _OnSwitchingView()
    {
        if (Game.tutorialMode)
            MenuLayer.KillTutorMask();

        if (!_ShouldUpdateTeam())
        {
            ViewController.waiting = false;
        }
        else
        {
            if (_isMissingLeader())
            {
                var message = Locale.t("DIALOG_20");
                DialogBuilder dialog = new DialogBuilder();
                dialog.SetMessage(message);
                dialog.AddButton(Locale.t("LABEL_OK"), () =>
                {
                    Game.runtimeData.teamChanged = false;
                    ViewController.waiting = false;
                    ViewController.SwitchView(viewIdentifier, _viewData);
                });
                dialog.Show();
            }
            else
            {
                if (_isTeamOverCost() != (-1))
                {
                    Game.runtimeData.uiTeamIndex = _isTeamOverCost();
                    DialogBuilder dialog = new DialogBuilder();
                    dialog.SetTitle(Locale.t("DIALOG_67"));
                    dialog.AddButton(Locale.t("LABEL_OK"), () =>
                    {
                        Game.runtimeData.teamChanged = false;
                        ViewController.waiting = false;
                        ViewController.SwitchView(viewIdentifier, viewData);
                    });
                    dialog.Show();

                }
                else
                    Game.SaveTeams(_temporaryTeams, () =>
                    {
                        Game.runtimeData.teamChanged = false;
                        ViewController.waiting = false;
                    });
            }
        }
    }

    void Update()
    {
        if (scroll != null)
        {
            if (!autoMoving)
                scroll.OnUpdate(-640 * teamIndex);
        }
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
        selectionPanel.SetupCompleted = true;
    }

    public override void InfoPressed()
    {
        PresetDialog.Show.GuildWarfare_GuildWarfareDescription(() =>
        {
            return;
        }, "DIALOG_1052");
    }

    void _ShowTeamSkills(List<TeamSkill> teamSkills)
    {
        var Dialog = new DialogBuilder();
        Dialog.SetTitle(Locale.t("LABEL_448"));
        foreach (TeamSkill entry in teamSkills)
        {
            var dialogBox = UnityEngine.Object.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new UnityEngine.Vector3(0.0f, 0.0f, -10000.0f), UnityEngine.Quaternion.identity);
            var textMesh = dialogBox.GetComponent<TextContent>();
            if (entry.isSpecialEventSkill)
                textMesh.Text = "<color=yellow>" + entry.description + "</color>" + "\n" + "\n";
            else
                textMesh.Text = entry.description + "\n" + "\n";
            Dialog.AddLinearSubView_V(dialogBox, null, false, false, false, null, true);
            
        }

        Dialog.AddButton(Locale.t("LABEL_OK"));
        Dialog.linearSubViewScrollTriggerHeight = PopUpDialogScrollTriggerHeight;
        Dialog.Show();
    }

    void _ShowSpecialTarget(SpecialTarget[] specialTargets)
    {
        var Dialog = new DialogBuilder();
        Dialog.SetTitle(Locale.t("LABEL_527"));

        UnityEngine.GameObject SpecialTargetDialog_Box_Prefab = UnityEngine.Resources.Load("Prefabs/SpecialTargetDialog_Box") as UnityEngine.GameObject;
        for (int i = 0; i < specialTargets.Length; ++i)
        {
            var dialogBox = UnityEngine.Object.Instantiate(SpecialTargetDialog_Box_Prefab).GetComponent<SpecialTargetDialog_Box>();
            dialogBox.Setup(specialTargets[i].Name(), specialTargets[i].Description(), specialTargets[i].IsFinished());
            Dialog.AddLinearSubView_V(dialogBox.gameObject);
        }

        Dialog.AddButton(Locale.t("LABEL_OK"));
        Dialog.Show();
    }

    public void SetArrow()
    {
        L_arrow.Flash();
        R_arrow.Flash();
    }

    public void SetArrow(int curPageIndex)
    {
        if (curPageIndex == 0)
        {
            L_arrow.Hide();
            R_arrow.Show();
        }
        else if (curPageIndex >= (scroll_page - 1))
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

    public void SetupReminder(string str)
    {
        teamModeRemind_TC.Text = str;
        teamModeRemind_TC.gameObject.SetActive(true);

        HeartBeat.Start(teamModeRemind_TC.gameObject);
    }

    public void DisableReminder()
    {
        teamModeRemind_TC.gameObject.SetActive(false);

        HeartBeat.Stop(teamModeRemind_TC.gameObject);
    }

    bool _ShouldUpdateTeam()
    {
        var lastUpdatedTeams = TOS.Common.GetTeams().ToArray();

        if (_temporaryTeams.Last().haveCards)
        {
            if (lastUpdatedTeams.Count() != _temporaryTeams.Count())
                return true;
        }
        else
        {
            if (lastUpdatedTeams.Count() != (_temporaryTeams.Count() - 1))
                return true;
        }

        for (int t=0; t < lastUpdatedTeams.Count(); t++)
        {
            var team = lastUpdatedTeams[t];

            if (team.count != _temporaryTeams[t].count)
                return true;

            for (int c = 0; c < 5; c++)
            {
                if (team.cards[c] != null && _temporaryTeams[t].cards[c] == null)
                    return true;
                if (team.cards[c] == null && _temporaryTeams[t].cards[c] != null)
                    return true;
                if (team.cards[c] != null && _temporaryTeams[t].cards[c] != null && team.cards[c].cardId != _temporaryTeams[t].cards[c].cardId)
                    return true;
                if (team.runes[c] != null && _temporaryTeams[t].runes[c] == null)
                    return true;
                if (team.runes[c] == null && _temporaryTeams[t].runes[c] != null)
                    return true;
                if (team.runes[c] != null && _temporaryTeams[t].runes[c] != null && team.runes[c].runeId != _temporaryTeams[t].runes[c].runeId)
                    return true;
            }
        }
        return false;
    }

    bool _isMissingLeader()
    {
        foreach (var team in _temporaryTeams)
        {
            if (team.leaderCard != null)
                return false;
        }
        return true;
    }

    int _isTeamOverCost()
    {
        int teamIndex = 0;
        foreach(var team in _temporaryTeams)
        {
            if (team.totalCost > Game.runtimeData.user.teamSize)
            {
                return teamIndex;
            }
            ++teamIndex;
        }
        return -1;
    }

#region <PROFILER> TEST SCENARIO

    TestScenario.Name myCurrentTestScenario;

    public TestScenario.Name GetCurrentTestScenario()
    {
        return myCurrentTestScenario;
    }
        
    public string GetSupplementaryInfoIfAvailable()
    {
        return Game.runtimeData.currentStage.name + "/" + Game.runtimeData.currentFloor.name;
    }

    public void ResponseToProfiler()
    {
    }

#endregion
}
