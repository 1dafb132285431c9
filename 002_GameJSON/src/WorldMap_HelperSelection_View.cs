/*
 * Lists the helpers a player can take into a stage, lets them sort and filter that list, and
 * passes the chosen helper to the next view. Setup fills _helpers from a local text file in
 * offline mode, or from the view data otherwise. ShouldEnterScene then builds the adapter and
 * scroll list, restores the saved filter and refreshes. Every later sort or filter change rebuilds
 * the adapter from _helpers through _RefreshList and _RenewAdapter. The exit hooks reset the
 * override team and the filter lock unless a helper pick is in progress, and BackPressed picks its
 * target from the back view index and the runtime floor flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMap_HelperSelection_View : ListView, IMPViewListener, IMPWaitingRoomListener
{
	public const string KEY_HELPERLIST = "KEY_HELPERLIST";

	public const string KEY_SELECTED_HELPER = "KEY_SELECTED_HELPER";

	/// <summary>
	/// Static so the scroll offset reported by the list survives between openings of this view;
	/// ShouldEnterScene passes it as the list's start position.
	/// </summary>
	public static float _storedPosition = 0;

	/// <summary>
	/// Set once a helper is chosen, so ShouldExitScene keeps the override team for the next view.
	/// </summary>
	private bool keepOverrideTeam;

	/// <summary>
	/// Copy of the back index as it arrived; only the right-button decision reads it, while later
	/// checks read _viewData.backViewIndex, which Setup may rewrite.
	/// </summary>
	private ViewIndex _backViewIndex;

	private bool isRefine;

	/// <summary>
	/// Sort types offered in the title bar menu; the first entry is the fallback when the stored
	/// sort type is not in this list.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType>
	{
		SortType.ATTRIBUTE,
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.SIZE,
		SortType.RARITY,
		SortType.USED_TIME
	};

	private View.ViewData _viewData = new View.ViewData();

	private List<Helper> _helpers = new List<Helper>();

	private ListViewAdapter adapter = new ListViewAdapter();

	/// <summary>
	/// Backed by Game.runtimeData, so the chosen order persists across views. Example: a stored
	/// value missing from _availableSortType reads back as ATTRIBUTE, but the stored value stays
	/// unchanged until a new sort is picked.
	/// </summary>
	private SortType _sortType
	{
		get
		{
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.ally;
			return (!_availableSortType.Contains(sortType)) ? _availableSortType[0] : sortType;
		}
		set
		{
			Game.runtimeData.currentSortingType.ally = (int)value;
		}
	}

	public override void Setup(View.ViewData data = null)
	{
		// data is dereferenced at once, so callers must pass view data despite the null default.
		_backViewIndex = data.backViewIndex;
		// The right button appears only outside the tutorial and only when coming from one of
		// these four views; its label switches when the special-offer amount is 0.
		if (Game.tutorialMode || !(_backViewIndex == ViewIndex.WORLDMAP_FLOOR || _backViewIndex == ViewIndex.WORLDMAP_SOCIAL_TEAMMATE_INVITE || _backViewIndex == ViewIndex.GUILD_PVE_NEW_MSSIONS || _backViewIndex == ViewIndex.SINGLE_PLAYER_PVE_NEW_MSSIONS))
		{
			haveRightButton = false;
		}
		else
		{
			_rightBtnName = Locale.t("LABEL_869");
			if (Game.runtimeData.userJson.user.rentHelperSpecialOfferAmount == 0)
			{
				_rightBtnName = Locale.t("LABEL_869_1");
			}
		}
		base.Setup(data);
		_titleName = Locale.t("MENU_47");
		_viewData = data;
		if (OfflineModeManager.GetInstance().isOfflineMode)
		{
			// Offline helpers come from a local text file named after the selected team using its
			// one-based index; each line of the file becomes one helper.
			_helpers = ((_helpers != null) ? _helpers : new List<Helper>());
			_helpers.Clear();
			string[] lines = OfflineModeManager.LoadTextFromFile("team" + (ACG_TmpData.selectedTeamIndex + 1) + "-helperCard", null).Split('\n');
			OfflineModeManager.ChangeLastValueTo99(lines);
			for (int i = 0; i < lines.Length; i++)
			{
				// Prefixing the row number makes fields[0] the row index, fields[1] the monster id
				// and fields[2] the next column of the file line.
				lines[i] = i + "|" + lines[i];
				string[] fields = lines[i].Split('|');
				int monsterId = MParser.ParseToInt(ref fields[1], 0);
				Monster monster = new Monster(monsterId);
				string monsterName = "Savior";
				if (monster != null)
				{
					monsterName = monster.name;
				}
				// The helper is built from a fixed pipe-delimited record carrying the monster
				// name, row index, id and second column, together with the raw fields.
				_helpers.Add(new Helper(("5|" + monsterName + "|1362536544|99|0|0|0|1|" + fields[0] + "|0|" + fields[1] + "|" + fields[2] + "||0|3||").Split('|'), fields));
			}
		}
		else
		{
			// Online, the caller supplies the helper list; a missing list becomes empty, and
			// ShouldEnterScene then refuses to open.
			_helpers = (data.paramObject<List<Helper>>("KEY_HELPERLIST") ?? new List<Helper>());
			// Guild PVE data rewrites the back index on the shared view data, so BackPressed and
			// the exit checks return to the guild view for both new and joined missions.
			WorldMap_PlayConfirm_View.MyViewObject pveData = _viewData.paramObject<WorldMap_PlayConfirm_View.MyViewObject>(WorldMap_PlayConfirm_View.PVEDATAKEY);
			if (pveData != null)
			{
				if (pveData.type == WorldMap_PlayConfirm_View.MyViewObject.Type.New)
				{
					_viewData.backViewIndex = ViewIndex.GUILD_PVE_NEW_MSSIONS;
				}
				else if (pveData.type == WorldMap_PlayConfirm_View.MyViewObject.Type.Join)
				{
					_viewData.backViewIndex = ViewIndex.GUILD_PVE_MISSION_DETAIL;
				}
				viewType = View.ViewType.GUILD;
			}
			if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || _viewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
			{
				viewType = View.ViewType.MULTIPLAY;
				noFooter = true;
				// Only the normal lobby registers for waiting-room events; ShouldExitScene
				// unregisters under the same condition.
				if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY)
				{
					MultiPlay_Lobby_View_Data.GetInstance().RegisterViewListener(this);
				}
			}
		}
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		// The sort menu is rebuilt each time the title bar is set up; the list button opens the
		// card filter prompt and refreshes the list on confirm.
		SortingOptions.Setup(_CreateSortingOptions());
		titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST, delegate
		{
			SortingOptions.Prompt(true, delegate
			{
				_RefreshList();
			}, delegate
			{
			}, FilterObject.Type.CARD);
		});
	}

	public override bool ShouldEnterScene()
	{
		// Entering from guild PVE clears the refine, ultimate evolve and mission floor flags,
		// which would otherwise steer BackPressed and ShouldExitScene.
		if (_viewData.backViewIndex == ViewIndex.GUILD_PVE_NEW_MSSIONS || _viewData.backViewIndex == ViewIndex.GUILD_PVE_MISSION_DETAIL)
		{
			Game.runtimeData.isEnteringRefineFloor = false;
			Game.runtimeData.isEnteringUltimateEvolveFloor = false;
			Game.runtimeData.isEnteringMissionFloor = false;
		}
		// With a full inventory the scene is not entered; the InventoryRequire callback reopens
		// this view with the same data once it finishes.
		if (Game.runtimeData.user.inventory.isAnyOneFull && _viewData.backViewIndex != ViewIndex.MULTIPLAY_LOBBY)
		{
			new InventoryRequire(delegate
			{
				ViewController.SwitchView(viewIdentifier, _viewData);
			});
			return false;
		}
		// An empty list shows a message and returns to the back view instead of opening.
		if (_helpers.Count < 1)
		{
			new DialogBuilder().SetTitle(Locale.t("DIALOG_384")).AddButton(Locale.t("LABEL_OK"), delegate
			{
				ViewController.SwitchView(_viewData.backViewIndex, _viewData);
			}).Show();
			return false;
		}
		// Building with saveFilter false keeps the filter settings from being written before they
		// are restored below.
		_RenewAdapter(false);
		// The list reports its scroll position back into _storedPosition.
		listPrefab = ListPrefab.Create(base.transform, delegate(float position)
		{
			_storedPosition = position;
		});
		if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || _viewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
		{
			// Lobby views, which Setup marks as having no footer, use these scroll and canvas
			// areas instead of the defaults.
			listPrefab.scrollAreaRect = new Rect(0f, 220f, 640f, 720f);
			listPrefab.canvasAreaRect = new Rect(0f, 100f, 640f, 840f);
		}
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionHelper_Prefab, _storedPosition);
		listPrefab.ForceTop();
		// isRefine comes from an int parameter; only the value 1 counts as true.
		isRefine = _viewData.paramInt("isRefine") == 1;
		// A locked helper filter is reused unless this is a refine flow; otherwise the filter
		// starts at None.
		if (Game.runtimeData.lock_HelperFilter && !isRefine)
		{
			Game.runtimeData.monsterfilterType = Game.runtimeData.helperFilterType;
		}
		else
		{
			Game.runtimeData.monsterfilterType = InventoryFilter.FilterType.None;
		}
		// The filter is loaded and applied only when there are at least two helpers; with one
		// helper, the unfiltered adapter built above is shown. This refresh also saves the filter.
		if (_helpers.Count > 1)
		{
			InventoryFilter.LoadFilterType(Game.runtimeData.monsterfilterType);
			FilterObject._instance.SetLockType(FilterObject.LockType.HELPER);
			FilterObject._instance.SettingRestore(Game.runtimeData.monsterfilterType);
			_RefreshList();
		}
		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
		// Uses the same condition as ShouldEnterScene, so the filter result is shown only when the
		// locked helper filter was restored.
		if (Game.runtimeData.lock_HelperFilter && !isRefine)
		{
			FilterObject._instance.ShowResultOnly(Game.runtimeData.monsterfilterType);
		}
		return base.OnEnter();
	}

	public override void OnEnterDidFinish()
	{
		if (Game.tutorialMode)
		{
			SetupTutorial();
		}
		base.OnEnterDidFinish();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// Order matters: the multiplay and guild PVE back indices win over any runtime floor flag,
		// and the world map floor is the fallback.
		if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || _viewData.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
		{
			// The temporary teams are handed back to the lobby.
			View.ViewData viewData = new View.ViewData();
			viewData.setParamObject("KEY_TEMPORARY_TEAMS", _viewData.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS"));
			ViewController.SwitchView(_viewData.backViewIndex, viewData);
		}
		else if (_viewData.backViewIndex == ViewIndex.GUILD_PVE_MISSION_DETAIL || _viewData.backViewIndex == ViewIndex.GUILD_PVE_NEW_MSSIONS)
		{
			ViewController.SwitchView(_viewData.backViewIndex, _viewData);
		}
		else if (Game.runtimeData.isEnteringMissionFloor)
		{
			// For guild missions, the submit-card state is cleared and the missions are fetched
			// before switching; on failure, a message is shown and the guild main view opens.
			ViewController.SwitchView(delegate
			{
				Game.runtimeData.guildMissionSubmitExpCardSelectedCardId = -1;
				Game.runtimeData.isGuildMissionSubmitExpCardIngredient = false;
				Game.GuildSystem.GetMissions(delegate
				{
					Game.UserInfoUpdated();
					ViewController.SwitchView(ViewIndex.GUILD_MISSION);
				}, delegate
				{
					PresetDialog.Basic.MessageOK(Locale.t("LABEL_396"), delegate
					{
						ViewController.SwitchView(ViewIndex.GUILD_MAIN);
					}).Show();
				});
			});
		}
		else if (Game.runtimeData.isEnteringRefineFloor)
		{
			// Refine and ultimate evolve exits clear the runtime helper list before returning to
			// the inventory; only the evolve branch clears its own flag here.
			Game.runtimeData.helpers.Clear();
			ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
		}
		else if (Game.runtimeData.isEnteringUltimateEvolveFloor)
		{
			Game.runtimeData.isEnteringUltimateEvolveFloor = false;
			Game.runtimeData.helpers.Clear();
			ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE);
		}
		else if (Game.runtimeData.currentFloor.stage.zone.type == Zone.Type.SINGLE_PLAYER_PVE)
		{
			ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_NEW_MSSIONS);
		}
		else if (OfflineModeManager.GetInstance().isOfflineMode)
		{
			ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN);
		}
		else
		{
			ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR);
		}
		base.BackPressed();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		Helper helper = (data as ScrollMenuOptionHelper.Content).helper;
		List<CardOptions_View.Option> options = new List<CardOptions_View.Option>();
		// Choosing a helper stores it globally and sets keepOverrideTeam, so the team override
		// survives ShouldExitScene.
		options.Add(new CardOptions_View.Option(Locale.t("MENU_39"), delegate
		{
			Game.SetCurrentSelectedHelper(helper);
			keepOverrideTeam = true;
			// Non-lobby flows continue to the play confirm view with the same view data; lobby
			// flows go back carrying the temporary teams and the helper under KEY_SELECTED_HELPER.
			if (_viewData.backViewIndex != ViewIndex.MULTIPLAY_LOBBY && _viewData.backViewIndex != ViewIndex.MULTIPLAY_RANKLOBBY)
			{
				ViewController.SwitchView(ViewIndex.WORLDMAP_PLAY_CONFIRM, _viewData);
			}
			else
			{
				View.ViewData viewData = new View.ViewData();
				viewData.setParamObject("KEY_TEMPORARY_TEAMS", _viewData.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS"));
				viewData.setParamObject("KEY_SELECTED_HELPER", helper);
				ViewController.SwitchView(_viewData.backViewIndex, viewData);
			}
		}));
		// The second option only shows the helper card in a popup and leaves this view open.
		options.Add(new CardOptions_View.Option(Locale.t("MENU_40"), delegate
		{
			CardViewController.PopUp(helper.helperCard, CardOptions_View.cardIcon, delegate
			{
			});
		}));
		CardOptions_View.Prompt(helper, helper.helperCard, helper.helperRune, options);
	}

	protected void _RefreshList()
	{
		// Rebuilds the adapter and hands it to the existing list, so listPrefab must already exist
		// from ShouldEnterScene.
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter);
	}

	private void _RenewAdapter(bool saveFilter = true)
	{
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		// Only helpers flagged shouldShowHelper are sorted, and Game.GetFilteredHelper then
		// applies the active filter; a fresh adapter replaces the old one on each call.
		List<Helper> visibleHelpers = new List<Helper>();
		for (int i = 0; i < _helpers.Count; i++)
		{
			if (_helpers[i].shouldShowHelper)
			{
				visibleHelpers.Add(_helpers[i]);
			}
		}
		visibleHelpers = Game.SortHelpers(visibleHelpers, _sortType);
		adapter = new ListViewAdapter();
		foreach (Helper filteredHelper in Game.GetFilteredHelper(visibleHelpers))
		{
			adapter.Add(new ScrollMenuOptionHelper.Content(filteredHelper, _sortType));
		}
		// Non-refine flows copy the current filters into runtime data; every saving call persists
		// the helper filter type to PlayerPrefs.
		if (saveFilter)
		{
			if (!isRefine)
			{
				Game.SetHelperFilterType(InventoryFilter.GetFilters());
			}
			PlayerPrefs.SetInt("RUNTIME_DATA_HELPER_FILTER_TYPE", (int)Game.runtimeData.helperFilterType);
			PlayerPrefs.Save();
		}
	}

	private List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> options = new List<SortingOptions.Option>();
		// Each option captures its own sort type; picking one stores it through _sortType and
		// refreshes the list.
		foreach (SortType tempSortType in _availableSortType)
		{
			options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), delegate
			{
				_sortType = tempSortType;
				listPrefab.ForceTop();
				_RefreshList();
			}));
		}
		return options;
	}

	/// <summary>
	/// The waiting-room callbacks below do nothing in this view.
	/// </summary>
	public void OnPlayerListUpdated(MPWaitingRoom room)
	{
	}

	public void OnChatMessageReceived(int fromUid, string fromName, string message)
	{
	}

	public void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "")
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

	public override float OnExit()
	{
		// Undoes the HELPER lock set in ShouldEnterScene.
		FilterObject._instance.SetLockType(FilterObject.LockType.NOTINIT);
		return base.OnExit();
	}

	public override bool ShouldExitScene()
	{
		// Removes the tutorial arrow if one is still showing.
		if (Arrow.instance != null)
		{
			Arrow.instance.Kill();
		}
		// The override team is reset unless a helper was chosen or a refine or ultimate evolve
		// flow is in progress.
		if (!keepOverrideTeam && !Game.runtimeData.isEnteringRefineFloor && !Game.runtimeData.isEnteringUltimateEvolveFloor)
		{
			Game.ResetOverrideTeam();
		}
		if (_viewData.backViewIndex == ViewIndex.MULTIPLAY_LOBBY)
		{
			MultiPlay_Lobby_View_Data.GetInstance().UnregisterViewListener(this);
		}
		return base.ShouldExitScene();
	}

	public override void OnExitDidFinish()
	{
		// Any exit not bound for play confirm clears the ultimate evolve flag and resets the
		// override team. A helper picked for a lobby is therefore still followed by a reset here.
		if (ViewController.nextViewIndex != ViewIndex.WORLDMAP_PLAY_CONFIRM)
		{
			Game.runtimeData.isEnteringUltimateEvolveFloor = false;
			Game.ResetOverrideTeam();
		}
		base.OnExitDidFinish();
	}

	public override void SetupTutorial()
	{
		Watchdog.Log("ViewIndex: " + viewIdentifier);
		Watchdog.Log("TutorialController.currentStep: " + TutorialController.currentStep);
		DialogBuilder dialogBuilder = new DialogBuilder();
		switch (TutorialController.currentStep)
		{
		case TutorialController.Step.PHASE2_SELECT_HELPER:
		{
			// Both steps show an owl and dialogs, then mask the list area and point two arrows at
			// it. The mask position depends on the screen ratio: 4:3 uses y 280, the three tall
			// ratios use 210, and all others use 230.
			Owl.Create(false);
			dialogBuilder.SetTitle(Locale.t("TUTORIAL_36")).AddButton(Locale.t("LABEL_OK"), delegate
			{
				new DialogBuilder().SetTitle(Locale.t("TUTORIAL_37")).AddButton(Locale.t("LABEL_OK"), delegate
				{
					Owl.instance.Kill();
					switch (Common.RATIO)
					{
					case "19.5:9":
					case "19:9":
					case "18.5:9":
						Common.CreateGameMenuMask(new Rect(0f, 210f, 600f, 380f));
						break;
					case "4:3":
						Common.CreateGameMenuMask(new Rect(0f, 280f, 600f, 380f));
						break;
					default:
						Common.CreateGameMenuMask(new Rect(0f, 230f, 600f, 380f));
						break;
					}
					Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300f, -220f, -200f), Arrow.direction.DOWN);
					Arrow.instance2 = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300f, -590f, -200f));
					Arrow.instance.PlayAnimation();
					Arrow.instance2.PlayAnimation();
				}).Show(isShowBossCharacter: true);
			});
			dialogBuilder.Show(isShowBossCharacter: true);
			// When the view switches, the mask is removed and ViewController.waiting is cleared.
			onSwitchingView += delegate
			{
				MenuLayer.KillTutorMask();
				ViewController.waiting = false;
			};
			// The tutorial advances as soon as the dialog is shown, not when it is dismissed.
			TutorialController.Continue();
			break;
		}
		case TutorialController.Step.PHASE4_SELECT_HELPER:
		{
			Owl.Create(false);
			// This step shows a single dialog before the mask and arrows, unlike the two chained
			// dialogs of the earlier step.
			dialogBuilder.SetTitle(Locale.t("TUTORIAL_51")).AddButton(Locale.t("LABEL_OK"), delegate
			{
				Owl.instance.Kill();
				switch (Common.RATIO)
				{
				case "19.5:9":
				case "19:9":
				case "18.5:9":
					Common.CreateGameMenuMask(new Rect(0f, 210f, 600f, 380f));
					break;
				case "4:3":
					Common.CreateGameMenuMask(new Rect(0f, 280f, 600f, 380f));
					break;
				default:
					Common.CreateGameMenuMask(new Rect(0f, 230f, 600f, 380f));
					break;
				}
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300f, -220f, -200f), Arrow.direction.DOWN);
				Arrow.instance2 = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300f, -590f, -200f));
				Arrow.instance.PlayAnimation();
				Arrow.instance2.PlayAnimation();
			});
			dialogBuilder.Show(isShowBossCharacter: true);
			onSwitchingView += delegate
			{
				MenuLayer.KillTutorMask();
				ViewController.waiting = false;
			};
			TutorialController.Continue();
			break;
		}
		}
	}

	public override void RightPressed()
	{
		// Opens the teammate invite view with this view's data.
		ViewController.SwitchView(ViewIndex.WORLDMAP_SOCIAL_TEAMMATE_INVITE, _viewData);
		base.RightPressed();
	}
}
