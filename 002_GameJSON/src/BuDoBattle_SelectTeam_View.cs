/*
 * Drives the team-selection screen shown before a BuDo battle. It builds a working list of teams
 * and applies any card, rune or team that a teammate, helper or rune picker view hands back. It
 * then shows the current team, its runes, its skills and a footer whose button starts the battle.
 * A two-page horizontal scroll follows finger events and is snapped to a page in Update, with
 * arrows pointing toward other pages. The teams, helper and team index are shared through
 * Game.runtimeData, and Setup must run before the scroll or the panels are used. When the view
 * switches, _OnSwitchingView compares the working teams with the saved ones and saves them if they
 * differ and pass the leader and cost checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameJSON;
using ResourcesManager;
using TOS;
using UnityEngine;

public class BuDoBattle_SelectTeam_View : View
{
	public Button detectArea;
	public SimpleMovementObject L_arrow;
	public SimpleMovementObject R_arrow;
	public ParticleSystem warning_PS;
	public TextContent teamModeRemind_TC;
	/// <summary>
	/// Working copy of the teams edited here. It is passed to picker views under
	/// KEY_TEMPORARY_TEAMS and read back in Setup, so unsaved edits survive the round trip.
	/// </summary>
	public List<Team> _temporaryTeams;
	public float PopUpDialogScrollTriggerHeight = 400f;
	public Transform scrollRoot_T;
	public GameObject TeamInfo;
	public GameObject RuneInfo;
	public TeamViewSkillsPanel teamSkillsPanel;
	public TeamViewSkillsPanel runeSkillsPanel;

	private View.ViewData _viewData = new View.ViewData();
	/// <summary>
	/// Number of scroll pages. Touch results are clamped to 0..scroll_page-1, and the content width
	/// is 640 per page (1280 for 2).
	/// </summary>
	private int scroll_page = 2;
	/// <summary>
	/// A last finger-move delta above this flips a page on release, even for a short drag.
	/// </summary>
	private float QUICK_MOVE_LIMIT = 30f;
	/// <summary>
	/// Used only when the last move was slow: the total drag at release must exceed this to flip a
	/// page.
	/// </summary>
	private float MOVE_LIMIT = 250f;
	private float buffer = Common.WORLDMAP_PLAYCONFIRM_BUFFER_Y;
	/// <summary>
	/// Index of the scroll page shown, not of a team. It is cached under KEY_TEAM_PANEL on exit and
	/// restored in Setup.
	/// </summary>
	private int teamIndex;
	/// <summary>
	/// Set once battle entry passes every check, so that ShouldExitScene keeps the override team
	/// instead of resetting it.
	/// </summary>
	private bool keepOverrideTeam;
	/// <summary>
	/// While true, Update stops snapping the scroll to the current page.
	/// </summary>
	private bool autoMoving;
	private iScroll_Horizon scroll;
	private float contentWidth;
	private float lastPos;
	/// <summary>
	/// Guards selectionPanel.Setup so it runs once per instance, although _ReloadViewData runs
	/// again on every team change.
	/// </summary>
	private bool selectionPanelSetup;
	/// <summary>
	/// True when the selection panel picks an index past the real teams. _currentTeam then returns
	/// _extraTeam, and the helper rune comes from the suggested-team list.
	/// </summary>
	private bool useExtraTeam;
	private Team _extraTeam;
	private Card _extraHelper;

	/// <summary>
	/// Each panel property here loads its prefab under its container Transform the first time it is
	/// read, then returns the cached instance.
	/// </summary>
	public PlayConfirm_FooterPanel footerInfoPanel
	{
		get
		{
			if(_footerInfoPanel == null)
			{
				_footerInfoPanel = PrefabLoader.Load<PlayConfirm_FooterPanel>(PrefabLoader.ID.PlayConfirm_FooterPanel, footerInfoPanelContainer_T);
			}

			return _footerInfoPanel;
		}
	}
	public Transform footerInfoPanelContainer_T;
	private PlayConfirm_FooterPanel _footerInfoPanel;
	public TeamViewFullTeamPanel fullTeamPanel
	{
		get
		{
			if(_fullTeamPanel == null)
			{
				_fullTeamPanel = PrefabLoader.Load<TeamViewFullTeamPanel>(PrefabLoader.ID.TeamFullTeamPanel_Prefab, fullTeamPanelContainer_T);
			}

			return _fullTeamPanel;
		}
	}
	public Transform fullTeamPanelContainer_T;
	private TeamViewFullTeamPanel _fullTeamPanel;
	public TeamViewSelectionPanel selectionPanel
	{
		get
		{
			if(_selectionPanel == null)
			{
				_selectionPanel = PrefabLoader.Load<TeamViewSelectionPanel>(PrefabLoader.ID.TeamSelectionPanel_Prefab, selectionPanelContainer_T);
			}

			return _selectionPanel;
		}
	}
	public Transform selectionPanelContainer_T;
	private TeamViewSelectionPanel _selectionPanel;
	public TeamViewDataPanel dataPanel
	{
		get
		{
			if(_dataPanel == null)
			{
				_dataPanel = PrefabLoader.Load<TeamViewDataPanel>(PrefabLoader.ID.TeamDataPanel_Prefab, dataPanelContainer_T);
			}

			return _dataPanel;
		}
	}
	public Transform dataPanelContainer_T;
	private TeamViewDataPanel _dataPanel;
	public RuneViewFullTeamPanel runePanel
	{
		get
		{
			if(_runePanel == null)
			{
				_runePanel = PrefabLoader.Load<RuneViewFullTeamPanel>(PrefabLoader.ID.RuneFullTeamPanel_Prefab, runePanelContainer_T);
			}

			return _runePanel;
		}
	}
	public Transform runePanelContainer_T;
	private RuneViewFullTeamPanel _runePanel;

	/// <summary>
	/// The getter resets an out-of-range uiTeamIndex to 0 before indexing. For example, with 3
	/// teams an index of 3 becomes 0. The setter writes at uiTeamIndex with no range check and
	/// ignores useExtraTeam.
	/// </summary>
	private Team _currentTeam
	{
		get
		{
			if(useExtraTeam)
			{
				return _extraTeam;
			}
			else
			{
				if (Game.runtimeData.uiTeamIndex >= _temporaryTeams.Count)
				{
					Game.runtimeData.uiTeamIndex = 0;
				}
				return _temporaryTeams[Game.runtimeData.uiTeamIndex];
			}
		}
		set
		{
			_temporaryTeams[Game.runtimeData.uiTeamIndex] = value;
		}
	}

	private Card _currentHelper
	{
		get
		{
			if(Game.runtimeData.currentSelectedHelper != null)
			{
				return Game.runtimeData.currentSelectedHelper.helperCard;
			}

			return null;
		}
	}

	/// <summary>
	/// In extra-team mode this reads the sixth entry of the suggested list stored for the current
	/// floor's id. A dragonId above 0 gives a new Rune and anything else gives null. Otherwise it
	/// returns the selected helper's rune, or null when no helper is selected.
	/// </summary>
	private Rune _currentHelperRune
	{
		get
		{
			if(useExtraTeam)
			{
				List<SuggestedTeamInfo> suggestedTeamInfo = Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId];
				if(suggestedTeamInfo != null)
				{
					if(suggestedTeamInfo[5].dragonId > 0)
					{
						Rune helperRune = new Rune(suggestedTeamInfo[5].dragonId);
						return helperRune;
					}
					return null;
				}
				return null;
			}
			else
			{
				return Game.runtimeData.currentSelectedHelper == null ? null : Game.runtimeData.currentSelectedHelper.helperRune;
			}
		}
	}

	public override void Setup(View.ViewData data = null)
	{
		// Shifts the main container up by buffer before base.Setup runs.
		mainContainer.transform.localPosition = new Vector3(mainContainer.transform.localPosition.x, mainContainer.transform.localPosition.y + buffer, mainContainer.transform.localPosition.z);

		base.Setup(data);

		_titleName = Locale.t("MENU_20");

		_viewData = data;

		// Clears the helper unless the screen is coming back from the helper or teammate picker,
		// so a helper chosen there is kept.
		if(ViewController.currentViewIndex != ViewIndex.BUDO_BATTLE_SELECT_HELPER
		&& ViewController.currentViewIndex != ViewIndex.BUDO_BATTLE_SELECT_SINGLE_ATTACK_TEAMMATE)
		{
			Game.SetCurrentSelectedHelper(null, false);
		}

		// Restores the team index stored by OnExitDidFinish on the last exit.
		Game.runtimeData.uiTeamIndex = Game.runtimeData.storedUiTeamIndex;

		// An override team that has cards replaces the saved teams with a one-entry list.
		if(Game.runtimeData.overrideTeam.haveCards)
		{
			_temporaryTeams = new List<Team>();
			_temporaryTeams.Add(Game.runtimeData.overrideTeam);
		}
		else
		{
			_temporaryTeams = Common.GetTeams();
		}

		onSwitchingView += _OnSwitchingView;

		// Teams passed back from a picker take precedence over both sources above.
		List<Team> _tempTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
		if(_tempTeams != null)
		{
			_temporaryTeams = _tempTeams;
		}

		TeamSlot _tempSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
		if(_tempSlot != null)
		{
			// A new card clears the slot's rune when the card is null or the rune is not usable
			// with it, so a slot never keeps a rune that its card cannot take.
			if(_tempSlot.isCard)
			{
				_temporaryTeams[Game.runtimeData.uiTeamIndex].cards[_tempSlot.index] = _tempSlot.card;
				if (_temporaryTeams[Game.runtimeData.uiTeamIndex].runes [_tempSlot.index] != null) {
					if (_tempSlot.card == null || !_temporaryTeams [Game.runtimeData.uiTeamIndex].runes [_tempSlot.index].usable (_tempSlot.card)) {
						_temporaryTeams [Game.runtimeData.uiTeamIndex].runes [_tempSlot.index] = null;
					}
				}
			}
			if(_tempSlot.isRune)
			{
				_temporaryTeams[Game.runtimeData.uiTeamIndex].runes[_tempSlot.index] = _tempSlot.rune;
			}
		}

		// OnRuneTap sends this key, and it replaces the team at uiTeamIndex.
		Team _tempTeam = data.paramObject<Team>("KEY_TEMPORARY_TEAM");
		if(_tempTeam != null)
		{
			_currentTeam = _tempTeam;
		}

		SetArrow();
		contentWidth = 640 * scroll_page;
		scroll = new iScroll_Horizon(scrollRoot_T.gameObject , contentWidth, detectArea.GetComponent<Collider>().bounds.size.x);
		scroll.OMIT_MOVE_X_LIMIT = 20;
		// Dragging can only start on detectArea. Move and release are tracked globally, so a
		// release outside the area still ends the drag.
		detectArea.onFingerDown += _OnFingerDown;
		iTouch.onGlobalFingerMove += _OnFingerMove;
		iTouch.onGlobalFingerUp += _OnFingerUp;

		if(Game.runtimeData.IsLocalParameterCacheExist("KEY_TEAM_PANEL"))
		{
			// Restores the page shown on the last exit. For example, page 1 puts the scroll root
			// at x = -640.
			teamIndex = (int)Game.runtimeData.GetLocalParameterCache("KEY_TEAM_PANEL");
			scrollRoot_T.localPosition = new Vector3(-640 *teamIndex , scrollRoot_T.localPosition.y , scrollRoot_T.localPosition.z);
		}
		SetArrow(teamIndex);
	}

	private void _OnFingerDown(Vector2 fingerPos)
	{
		scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
	}

	private void _OnFingerMove(Vector2 fingerPos)
	{
		// The arrows hide during a drag and are set again on release.
		R_arrow.Hide();
		L_arrow.Hide();
		scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
	}

	/// <summary>
	/// Picks the page after a drag. The fast-move test comes first, then the total-drag test. A
	/// positive delta goes back one page and a negative one goes forward. For example, a last move
	/// of +40 on page 0 gives -1, which is clamped back to 0.
	/// </summary>
	private void _OnFingerUp()
	{
		scroll.OnFingerUp();
		int _temp = teamIndex;
		if(Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
		{
			if(scroll.deltaPosition_FG_Move.x > 0)
			{
				_temp -=1;
			}
			else
			{
				_temp +=1;
			}
		}
		else if(Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
		{
			if(scroll.deltaPosition_FG_UP.x > 0)
			{
				_temp -=1;
			}
			else
			{
				_temp +=1;
			}
		}

		_temp = Mathf.Clamp(_temp, 0, scroll_page - 1);

		teamIndex = _temp;

		// Arrows stay hidden in tutorial mode.
		if(!Game.tutorialMode)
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

	override public void SetupTitleBar()
	{
		base.SetupTitleBar();

		// The button handler recomputes the skills at tap time, because the team or helper may
		// change after the title bar is built.
		List<TeamSkill> teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);
		titleBar.EnableButton(Locale.t("LABEL_448"), MenuTitleBar.ButtonType.TEAMSKILL, delegate()
		{
			_ShowTeamSkills(Team.GetAvailableTeamSkills(_currentTeam, _currentHelper));
		});
		titleBar.button.SetBlocked(teamSkills.Count <= 0);
	}

	override public bool ShouldEnterScene()
	{
		// When any inventory is full, InventoryRequire's callback reopens this view with the same
		// data. Returning false here stops the current entry.
		if(Game.runtimeData.user.inventory.isAnyOneFull)
		{
			new InventoryRequire(() =>
			{
				ViewController.SwitchView(this.viewIdentifier, _viewData);
			});

			return false;
		}

		BudoBattleManager.GetInstance().isBattleEnable = true;

		TeamInfo.SetActive(true);
		RuneInfo.SetActive(true);

		_ReloadViewData();
		return base.ShouldEnterScene();
	}

	override public float OnEnter()
	{
		List<TeamSkill> _skills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);
		// A BoxCollider is added if missing so its height can be read. The footer is placed at the
		// safe-area bottom and then raised by that height.
		if(footerInfoPanel.gameObject.GetComponent<BoxCollider>() == null)
		{
			footerInfoPanel.gameObject.AddComponent<BoxCollider>();
		}
		float height = footerInfoPanel.gameObject.GetComponent<BoxCollider>().size.y;
		footerInfoPanel.gameObject.transform.position = new Vector3(footerInfoPanel.gameObject.transform.position.x,
		                                                            Common.SCREEN_SAFE_AREA_BOTTOM,
		                                                            footerInfoPanel.gameObject.transform.position.z);
		footerInfoPanel.gameObject.transform.localPosition = new Vector3(footerInfoPanel.gameObject.transform.localPosition.x, footerInfoPanel.gameObject.transform.localPosition.y + height, footerInfoPanel.gameObject.transform.localPosition.z);
		return base.OnEnter();
	}

	override public void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		// Goes to the tournament bracket when no back view was given.
		ViewController.SwitchView(_viewData.backViewIndex == ViewIndex._UNDEFINED ? ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET : _viewData.backViewIndex);
		base.BackPressed();
	}

	public void OnTeamTap(int index , Card card)
	{
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		View.ViewData viewData = new View.ViewData();
		// Indexes 0–4 are team slots and any other index opens the helper picker. KEY_LAST_OF_TEAM
		// is true when the tapped slot holds a card and the team has fewer than 2 cards, for
		// example a one-card team tapping that card.
		if(index < 5)
		{
			viewData.setParamObject("KEY_TEMPORARY_TEAMS" , _temporaryTeams);
			viewData.setParamObject("KEY_TARGET_SLOT" , new TeamSlot(index , card));
			if(_currentTeam != null)
			{
				bool _isToRemove = _currentTeam.cards[index] != null && _currentTeam.count < 2;
				viewData.setParamObject("KEY_LAST_OF_TEAM" , _isToRemove);
			}
			ViewController.SwitchView(ViewIndex.BUDO_BATTLE_SELECT_SINGLE_ATTACK_TEAMMATE , viewData);
		}
		else
		{
			viewData.backViewIndex = ViewIndex.BUDO_BATTLE_SELECT_TEAM;   // the helper chosen comes back here, as a rune does
			viewData.setParamObject("KEY_TEMPORARY_TEAMS" , _temporaryTeams);
			viewData.setParamObject("KEY_HELPERLIST", BudoBattleManager.GetInstance().helpers);
			ViewController.SwitchView(ViewIndex.BUDO_BATTLE_SELECT_HELPER, viewData);
		}
	}

	public void OnRuneTap(int index , Rune rune)
	{
		// Taps are ignored while the scroll is moving. Removing _OnSwitchingView keeps this switch
		// from running the save check, and Setup subscribes it again on return.
		if(!scroll.moving && index < 5)
		{
			onSwitchingView -= _OnSwitchingView;
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			View.ViewData view = new View.ViewData();
			view.backViewIndex = ViewIndex.BUDO_BATTLE_SELECT_TEAM;
			view.setParamObject("KEY_TEMPORARY_TEAMS" , _temporaryTeams);
			view.setParamObject("KEY_TEMPORARY_TEAM" , _currentTeam);
			view.setParamObject("KEY_TARGET_SLOT" , new TeamSlot(index , rune));
			// Forwards the helper list received by this view, if any.
			List<Helper> helpers = _viewData.paramObject<List<Helper>>("KEY_HELPERLIST");
			if(helpers != null)
			{
				view.setParamObject("KEY_HELPERLIST", helpers);
			}

			ViewController.SwitchView(ViewIndex.RUNES_SELECTION_SINGLE , view);
		}
	}

	public void SetupHelperWarning()
	{
		if(_currentHelper == null)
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
	/// Refreshes every panel, the footer and the title-bar button from _currentTeam and the helper.
	/// It runs on entry and after each selection-panel change.
	/// </summary>
	public void _ReloadViewData()
	{
		SetupHelperWarning();
		dataPanel.Setup(Game.runtimeData.user, _currentTeam, _currentHelper, string.Empty);
		fullTeamPanel.Setup(_currentTeam, _currentHelper, OnTeamTap);
		fullTeamPanel.ValidateBuDoBattleTeam();
		runePanel.Setup(_currentTeam, true, _currentHelper, _currentHelperRune, OnRuneTap);
		teamSkillsPanel.Setup(_currentTeam.leaderCard, _currentHelper);
		runeSkillsPanel.Setup(_currentTeam.leaderRune, _currentHelperRune);
		_ReloadFooter(_currentTeam, _currentHelper);

		List<TeamSkill> teamSkills = Team.GetAvailableTeamSkills(_currentTeam, _currentHelper);
		titleBar.button.SetBlocked(teamSkills.Count <= 0);

		if(!selectionPanelSetup)
		{
			selectionPanelSetup = true;
			selectionPanel.Setup(_temporaryTeams, Game.runtimeData.uiTeamIndex,  delegate(int index)
			{
				// An index past the real teams selects the extra team. For example, with 3 teams
				// index 3 gives 4 > 3. Otherwise the team index is stored, and SetCurrentTeamIndex
				// gets it plus one.
				if(index+1 > _temporaryTeams.Count)
				{
					useExtraTeam = true;
				}
				else
				{
					useExtraTeam = false;
					Game.runtimeData.uiTeamIndex = index;
					Game.SetCurrentTeamIndex(index+1, false);
				}
				_ReloadViewData();
			}, _extraTeam);
		}
	}

	/// <summary>
	/// The button closure captures the team and helper passed at reload time, so the footer must be
	/// reloaded whenever either changes, as _ReloadViewData does. Without a helper, the button
	/// shows a dialog instead of entering.
	/// </summary>
	private void _ReloadFooter(Team currentTeam , Card helperCard)
	{
		footerInfoPanel.Setup();
		footerInfoPanel.floorName_TC.Text = BudoBattleManager.GetInstance().GetSelectedFloor().name;
		footerInfoPanel.limitations_TC.Text = string.Empty;

		footerInfoPanel.button.SetUp(Locale.t("MENU_21"), "dialog_short_btn", string.Empty, "dialog_short_btn_hover");
		footerInfoPanel.button.onTap = delegate()
		{
			if(helperCard != null)
			{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				OnEnterBattle(currentTeam, helperCard);
			}
			else
			{
				DialogBuilder db = new DialogBuilder();
				db.SetMessage(Locale.t("LABEL_565"));
				db.AddButton(Locale.t("LABEL_OK"), null);
				db.Show();
			}
		};
	}

	/// <summary>
	/// Extra-team mode installs the extra helper with the suggested rune and sets the extra team as
	/// the override team. The checks then run in order: leader present, manager validation, team
	/// cost (skipped for the extra team), then stamina in _OnEnterSuccessPassLimitation.
	/// </summary>
	public void OnEnterBattle(Team currentTeam , Card helperCard)
	{
		if(useExtraTeam)
		{
			Game.SetCurrentSelectedHelper(new Helper{helperCard = _extraHelper}, false);
			if(Game.runtimeData.currentSelectedHelper != null)
			{
				Game.runtimeData.currentSelectedHelper.helperRune = _currentHelperRune;
			}
			Game.SetOverrideTeam(_extraTeam, false);
			Game.Config.isUsingOverrideTeam = true;
		}
		else
		{
			Game.Config.isUsingOverrideTeam = false;
		}

		Game.SetCurrentTeamIndex(currentTeam.index, false);

		string _message = string.Empty;
		if(currentTeam.leaderCard == null)
		{
			DialogBuilder _db = new DialogBuilder(Locale.t("DIALOG_58"));
			_db.Show();
		}
		else if(!BudoBattleManager.GetInstance().ValidateTeam(currentTeam , helperCard , out _message))
		{
			DialogBuilder _db = new DialogBuilder(_message);
			_db.Show();
		}
		else if(!useExtraTeam && currentTeam.totalCost > Game.runtimeData.user.teamSize)
		{
			PresetDialog.Create.PlayConfirm_Out_Of_Team_Cost(delegate {
				ViewController.SwitchView(ViewIndex.TEAM_TAB_TEAM);
			}).Show();
		}
		else
		{
			_OnEnterSuccessPassLimitation(currentTeam , helperCard);
		}
	}

	private void _OnEnterSuccessPassLimitation(Team currentTeam , Card helperCard)
	{
		keepOverrideTeam = true;
		MenuLayer.DisableHelperTouchAction();
		// The stamina cost is the game-setting value unless the floor sets its own positive
		// multiplayStamina. For example, a floor value of 0 keeps the setting.
		int max = GuildWarController.GetInstance().GetGameSetting().mpStaminaForJoin;

		if(Game.runtimeData.currentFloor.multiplayStamina > 0)
		{
			max = Game.runtimeData.currentFloor.multiplayStamina;
		}

		int cost = max;

		if(Game.runtimeData.user.maxMultiplayStamina < cost)
		{
			PresetDialog.Create.User_Not_Enough_Max_Multiplay_Stamina(null);
		}
		else if(Game.runtimeData.user.currentMultiplayStamina < cost)
		{
			// Each branch that leaves and reopens this view first removes _OnSwitchingView, so the
			// detour runs no save check.
			if(Game.CheckUserOutOfDiamond())
			{
				onSwitchingView -= _OnSwitchingView;
				new DiamondRequire(() =>
				                   {
					ViewController.SwitchView(this.viewIdentifier, viewData);
				});
			}
			else
			{
				onSwitchingView -= _OnSwitchingView;
				// After the not-enough-stamina dialog, the recovery cutscene reopens this view and
				// refreshes the header's diamond count. The other callback reopens the view
				// directly.
				ViewController.SwitchView(()=>
				                          {
					PresetDialog.Create.User_Not_Enough_Multiplay_Stamina(this.viewIdentifier, ()=>
					                                                      {
						CutsceneAnimationController.Create.MultiPlayStaminaRecovery(false, ()=>
						                                                            {
							ViewController.SwitchView(this.viewIdentifier, viewData);

							MenuLayer.GetHeader().SetDiamond(Game.runtimeData.user.diamond);
						});

                        ViewController.waiting = false;


					} , () =>
					{
						ViewController.SwitchView(this.viewIdentifier, viewData);
					});
				});
			}
		}
		else
		{
			// Marks loading and network waiting, sets the zone, floor and stage, and requests
			// floor entry. Core.GamePlayEnter is called right after the request, not from its
			// success callback. A failure shows a dialog whose button goes to the guild PvE main
			// view.
			ViewController.SwitchView(()=>
			                          {
				Game.runtimeData.enterGameplayLoadingFlag = true;
				Game.NetworkWaiting();
				Core.gamePlayDataReady = false;
				Floor enteringFloor = BudoBattleManager.GetInstance().GetSelectedFloor();
				Game.SetCurrentZone(34 , false);
				Game.SetCurrentFloor(enteringFloor, false);
				Game.SetCurrentStage(enteringFloor.stage, false);
				Game.EnterCurrentFloor(delegate(FloorEnter.Data data)
				                       {
					WorldMap_HelperSelection_View._storedPosition = 0f;
					Core.gamePlayDataReady = true;
					BudoBattleManager.GetInstance().isInGameplay = true;
				} , Game.runtimeData.isEnteringMissionFloor, false, Game.runtimeData.isEnteringUltimateEvolveFloor, false, null, string.Empty, 0, false, delegate(object data, string msg)
				{
					string detailMessage = Locale.t("DIALOG_383");

					if(!string.IsNullOrEmpty(msg))
					{
						detailMessage = msg;
					}

					DialogBuilder db = new DialogBuilder();
					db.SetTitle(Locale.t("DIALOG_382"));
					db.SetMessage(detailMessage);
					db.AddButton(Locale.t("LABEL_OK"), delegate()
					             {
						ViewController.SwitchView(ViewIndex.GUILD_PVE_MAIN);
					});
					db.Show();
				});

				Core.GamePlayEnter();
			});
		}
	}

	/// <summary>
	/// Builds a card icon labelled with the monster id. On a long tap it moves any open PopUpDialog
	/// to z -7800 while the card view is shown, and back to -9500 when the card view closes.
	/// </summary>
	private GameObject _GetCardIconForDialog(Card card)
	{
		GridViewDataCardIcon _prefab = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab);
		_prefab.transform.localScale = Vector3.one;
		_prefab.Setup();
		DataCardIcon _data = new DataCardIcon(card);
		_data.SetInitAction(delegate(DataCardIcon data, GridViewDataCardIcon prefab)
		                    { 
			List<string> _bot_strs = new List<string>();
			_bot_strs.Add(Locale.t("LABEL_47", "@num", data.card.monsterId));
			prefab.SetBotTextForMask(_bot_strs.ToArray());
		});
		_prefab.Init(_data);
		_prefab.cardIcon.CleanLongTap();
		_prefab.onLongTap = delegate()
		{
			if(PopUpDialog.instance != null)
			{
				PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -7800);
			}
			CardView cardView = CardViewController.PopUp(card, _prefab, delegate{}, delegate {
				if(PopUpDialog.instance != null)
				{
					PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -9500);
				}
			});
		};
		return _prefab.gameObject;
	}

	override public float OnExit()
	{
		selectionPanel.gameObject.SetActive(false);

		return base.OnExit();
	}

	override public bool ShouldExitScene()
	{
		// The override team is reset unless battle entry kept it. The current page is cached for
		// the next Setup.
		if(!keepOverrideTeam)
		{
			Game.ResetOverrideTeam();
		}

		TeamInfo.SetActive(false);
		RuneInfo.SetActive(false);

		Game.runtimeData.SetLocalParameterCache("KEY_TEAM_PANEL" , teamIndex);

		if(Arrow.instance != null)
		{
			Arrow.instance.Kill();
		}

		return base.ShouldExitScene();
	}

	override public void OnExitDidFinish()
	{
		// Global touch handlers are removed only outside tutorial mode. The team index is pushed
		// one-based and stored for the next Setup.
		if(!Game.tutorialMode)
		{
			iTouch.onGlobalFingerMove -= _OnFingerMove;
			iTouch.onGlobalFingerUp -= _OnFingerUp;
			Game.SetCurrentTeamIndex(Game.runtimeData.uiTeamIndex + 1, false);
		}

		Game.runtimeData.storedUiTeamIndex = Game.runtimeData.uiTeamIndex;

		base.OnExitDidFinish();
	}

	/// <summary>
	/// Runs when the view switches. Nothing is saved if the teams are unchanged. If no team has a
	/// leader, or a team is over cost, a dialog reopens this view; in the over-cost case it first
	/// moves to the offending team. Only otherwise are the teams saved. Each path clears
	/// ViewController.waiting.
	/// </summary>
	private void _OnSwitchingView()
	{
		if(Game.tutorialMode)
		{
			MenuLayer.KillTutorMask();
		}

		if(!_ShouldUpdateTeam())
		{
			ViewController.waiting = false;
		}
		else if(_isMissingLeader())
		{
			DialogBuilder db = new DialogBuilder();
			db.SetMessage(Locale.t("DIALOG_20"), 0f, 0f);
			db.AddButton(Locale.t("LABEL_OK"), delegate{
				Game.runtimeData.teamChanged = false;
				ViewController.waiting = false;
				ViewController.SwitchView(viewIdentifier, _viewData);
			});
			db.Show();
		}
		else if(_isTeamOverCost() != -1)
		{
			Game.runtimeData.uiTeamIndex = _isTeamOverCost();
			DialogBuilder db = new DialogBuilder();
			db.SetTitle(Locale.t("DIALOG_67"), 0f, 0f);
			db.AddButton(Locale.t("LABEL_OK"), delegate{
				Game.runtimeData.teamChanged = false;
				ViewController.waiting = false;
				ViewController.SwitchView(viewIdentifier, viewData);
			});
			db.Show();
		}
		else
		{
			Game.SaveTeams(_temporaryTeams , delegate{
				Game.runtimeData.teamChanged = false;
				ViewController.waiting = false;
			});
		}
	}

	void Update()
	{
		if(scroll != null && !autoMoving)
		{
			// Each frame eases the scroll toward page teamIndex at x = -640 * teamIndex.
			scroll.OnUpdate(-640 * teamIndex , false);
		}
	}

	override public void OnEnterDidFinish()
	{
		base.OnEnterDidFinish();
		// Marks the selection panel complete after the enter transition finishes.
		selectionPanel.SetupCompleted = true;
	}

	public override void InfoPressed()
	{
		PresetDialog.Show.BudoBattle_BudoBattleDescription(() =>
		                                                   {

		}, "DIALOG_1052");
	}

	private void _ShowTeamSkills(List<TeamSkill> teamSkills)
	{
		DialogBuilder _db = new DialogBuilder();
		_db.SetTitle(Locale.t("LABEL_448"));

		// Each skill description becomes its own text entry followed by a blank line, with
		// special-event skills in yellow. The dialog scrolls once content passes
		// PopUpDialogScrollTriggerHeight.
		foreach(TeamSkill teamSkill in teamSkills)
		{
			GameObject go = GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0f, 0f, -10000f),
			                                       Quaternion.identity) as GameObject;
			TextContent _tc = go.GetComponent<TextContent>();
			
			if(teamSkill.isSpecialEventSkill)
			{
				_tc.Text = "<color=yellow>" + teamSkill.description + "</color>" + "\n\n";
			}
			else
			{
				_tc.Text = teamSkill.description + "\n\n";
			}
			
			_db.AddLinearSubView_V(go, null, scrollY: true);
		}
		_db.AddButton(Locale.t("LABEL_OK"), null);
		_db.linearSubViewScrollTriggerHeight = PopUpDialogScrollTriggerHeight;
		_db.Show();
	}

	private void _ShowSpecialTarget(SpecialTarget[] specialTargets)
	{
		DialogBuilder _db = new DialogBuilder();
		_db.SetTitle(Locale.t("LABEL_527"));
		GameObject _go = Resources.Load("Prefabs/SpecialTargetDialog_Box") as GameObject;

		// Adds one box per target with its name, its description and whether it is finished.
		for(int i = 0; i < specialTargets.Length; i++)
		{
			SpecialTargetDialog_Box _box = (GameObject.Instantiate(_go) as GameObject).GetComponent<SpecialTargetDialog_Box>();
			_box.Setup(specialTargets[i].Name(), specialTargets[i].Description(), specialTargets[i].IsFinished());
			_db.AddLinearSubView_V(_box.gameObject, null);
		}

		_db.AddButton(Locale.t("LABEL_OK"), null);
		_db.Show();
	}

	public void SetArrow()
	{
		L_arrow.Flash();
		R_arrow.Flash();
	}

	/// <summary>
	/// Shows only the arrows that point toward another page. With 2 pages, page 0 shows only the
	/// right arrow and page 1 only the left. The middle branch is reached only with more than 2
	/// pages.
	/// </summary>
	public void SetArrow(int curPageIndex)
	{
		if(curPageIndex == 0)
		{
			L_arrow.Hide();
			R_arrow.Show();
		}
		else if(curPageIndex >= scroll_page - 1)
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
		// The reminder pulses with a heartbeat animation until DisableReminder stops it.
		PresetAnimation.HeartBeat.Start(teamModeRemind_TC.gameObject);
	}

	public void DisableReminder()
	{
		teamModeRemind_TC.gameObject.SetActive(false);
		PresetAnimation.HeartBeat.Stop(teamModeRemind_TC.gameObject);
	}

	/// <summary>
	/// Compares the saved teams with the working copy. A trailing empty working team does not
	/// count, so 3 saved and 4 working with an empty last team match in length. It then compares
	/// each team's card count and, in all 5 slots, card presence and cardId, then rune presence and
	/// runeId.
	/// </summary>
	private bool _ShouldUpdateTeam()
	{
		Team[] _teams = Common.GetTeams().ToArray();

		if(_temporaryTeams.Last().haveCards)
		{
			if(_teams.Count() != _temporaryTeams.Count())
			{
				return true;
			}
		}
		else
		{
			if(_teams.Count() != _temporaryTeams.Count() - 1)
			{
				return true;
			}
		}

		for(int i = 0 ; i < _teams.Count() ; i ++)
		{
			if(_teams[i].count != _temporaryTeams[i].count)
			{
				return true;
			}
			else
			{
				for(int ii = 0 ; ii < 5 ; ii ++)
				{
					if(_teams[i].cards[ii] != null && _temporaryTeams[i].cards[ii] == null) { return true; }
					if(_teams[i].cards[ii] == null && _temporaryTeams[i].cards[ii] != null) { return true; }
					if(_teams[i].cards[ii] != null && _temporaryTeams[i].cards[ii] != null)
					{
						if(_teams[i].cards[ii].cardId != _temporaryTeams[i].cards[ii].cardId) { return true; }
					}
					if(_teams[i].runes[ii] != null && _temporaryTeams[i].runes[ii] == null) { return true; }
					if(_teams[i].runes[ii] == null && _temporaryTeams[i].runes[ii] != null) { return true; }
					if(_teams[i].runes[ii] != null && _temporaryTeams[i].runes[ii] != null)
					{
						if(_teams[i].runes[ii].runeId != _temporaryTeams[i].runes[ii].runeId) { return true; }
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// True only when no team has a leader card, including an empty list.
	/// </summary>
	private bool _isMissingLeader()
	{
		foreach(Team _team in _temporaryTeams)
		{
			if(_team.leaderCard != null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the index of the first team whose cost exceeds the user's team size, or -1 if none
	/// does. For example, costs 40, 60 and 55 against a size of 50 give 1. The local teamIndex
	/// hides the field.
	/// </summary>
	private int _isTeamOverCost()
	{
		int teamIndex = 0;
		foreach(Team _team in _temporaryTeams)
		{
			if(_team.totalCost > Game.runtimeData.user.teamSize)
			{
				return teamIndex;
			}
			teamIndex++;
		}
		return -1;
	}
}
