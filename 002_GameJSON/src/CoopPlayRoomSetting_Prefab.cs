/*
 * Drives the co-op room setup panel by reading a shared View.ViewData bag and writing each choice
 * back into it. Setup takes the floor, the visit flag and the detailed-display choice from the
 * bag, wires the tap handlers and forces two-player co-op. The floor and floorID fields are shared
 * by the text, icon and stamina helpers, so floorID must be set before
 * ChangeFloorDataAfterRoomUpdate looks the floor up again. Confirm checks stamina and then asks
 * MPLobbyLogic to create a room. Inside the multiplayer lobby, Setup registers the panel as a
 * listener and OnExit unregisters it, so room updates can replace the floor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TOS;


public class CoopPlayRoomSetting_Prefab : iMonoBehaviour, IMPViewListener, IMPWaitingRoomListener
{
	[System.Serializable]
	public class TextViewGroup {
		public TextContent floorName_tc;
		public TextContent floorLimit_tc;
		public TextContent floorStamina_tc;
	}

	[System.Serializable]
	public class ButtonGroup {
		public Button _floorChange_button;
		public Button _coop2_button;
		public Button _detailedDisplay_button;
	}

	[System.Serializable]
	public class RadioButtonGroup {
		public RadioButton _coop2_buttonr;
	}

	[System.Serializable]
	public class SpriteGroup {
		public tk2dSprite detailedDisplay_Sprite;
	}

	/// <summary>
	/// Keys into the View.ViewData bag that Setup reads and the mode setters write back; the same
	/// bag is passed on when switching to the floor group list.
	/// </summary>
	public static string DataKey_FLOOR       = "floor";
	public static string DataKey_RELAX       = "relax_mode";
	public static string DataKey_PRIVATE     = "private_mode";
	public static string DataKey_SELECT      = "select_mode";
	public static string DataKey_ISVISIT     = "is_visit";
	public static string DataKey_RANDOM      = "random_mode";
	public static string DataKey_STAMINA     = "fixed_stamina";
	public static string DataKey_COOP_2P     = "coop_mode_2player";
	public static string DataKey_COOP_3P     = "coop_mode_3player";
	public static string DataKey_IS_DETAILED_DISPLAY = "is_detailed_display";

	public SingleButton confirmButton;
	public TextViewGroup textViewGroup;
	public ButtonGroup buttonGroup;
	public RadioButtonGroup radioButtonGroup;
	public SpriteGroup spriteGroup;
	public ContainerObject container;
	public ScrollMessage scrollMessage;

	/// <summary>
	/// Starts true and is overridden only when the bag already holds the detailed-display key;
	/// _ReloadSetting writes it back as 1 or 0.
	/// </summary>
	private bool isDetailedDisplay = true;

	private int defSelectedMode = 0; //Default selected mode ( first button setup in the prefab ).
	private bool isCoop2PlayerMode = false;
	private bool isCoop3PlayerMode = false;

	private MPGame.GameMode selectGameMode = MPGame.GameMode.Coop2Players;
	private MPGame.StaminaOption staminaMode = MPGame.StaminaOption.Normal;
	/// <summary>
	/// Index into myRadioButtons; with the single two-player radio button only 0 is a valid index.
	/// </summary>
	private int mySelectedMode = 0;

	private int floorID;
	private Floor floor;
	/// <summary>
	/// 1 means the all-floor display (logged as "allmap"); any other value shows one floor (logged
	/// as "onemap").
	/// </summary>
	private int allfloor = 0;

	public Transform private_check_T;
	public Transform cardIcon_T;
	public Transform frag_T;
	private CardIcon _cardIcon;

	private List<RadioButton> myRadioButtons = new List<RadioButton>();
	private List<Button> myButtons = new List<Button>();
	private View.ViewData _viewDataCache;

	private Floor normalFloor;
	/// <summary>
	/// Fallback floor for ChangeFloorDataAfterRoomUpdate when floorID matches no co-op floor; it is
	/// filled in on the first fallback and reused after that.
	/// </summary>
	private Floor relaxFloor;

	/// <summary>
	/// Local X positions that OnEnter slides from and to, and that OnExit slides back between.
	/// </summary>
	public float startPositionX;
	public float targetPositionX;

	/// <summary>
	/// Must run before any other member, because every helper reads or writes _viewDataCache.
	/// </summary>
	public void Setup(View.ViewData viewData) {
		_viewDataCache = viewData;

		allfloor = _viewDataCache.paramInt("allfloor");
		floor = (Floor)_viewDataCache.paramObject(DataKey_FLOOR);


		MPLobbyLogic.SettingView viewtype = (MPLobbyLogic.SettingView)viewData.paramObject("viewType");

		// With no floor passed in, it falls back to the first floor of the first co-op group and
		// marks relax mode; this needs that list and its first group to be non-empty.
		if (floor == null) {
			allfloor = 0;
			floor = Game.runtimeData.multiplayFloorCoopList[0].Value[0];
			_viewDataCache.setParamInt(DataKey_RELAX, 1);
		}

		if(floor != null) {
			// floorID has to be set here because Set2PlayerMode, called below, finds the floor
			// again by this ID.
			floorID = floor.floorId;
			_ReloadFloorText();
			_ReloadFloorIcon();
		}

		// Reads the flag only when the key exists: 0 turns the detailed display off and any other
		// value turns it on.
		if(_viewDataCache.containsParamWithKey(DataKey_IS_DETAILED_DISPLAY))
		{
			int isDetailedDisplay_ = _viewDataCache.paramInt(DataKey_IS_DETAILED_DISPLAY);
			if(isDetailedDisplay_ == 0)
				isDetailedDisplay = false;
			else
				isDetailedDisplay = true;
		}
		// Runs before the radio list is filled, so its deselect loop has nothing to clear yet; it
		// still sets the mode, stamina option and floor data.
		Set2PlayerMode();

		// myRadioButtons and myButtons are parallel lists whose index 0 is the two-player control.
		myRadioButtons.Add(radioButtonGroup._coop2_buttonr);
		myButtons.Add(buttonGroup._coop2_button);
		int isVisit = _viewDataCache.paramInt(DataKey_ISVISIT);

		// myButtons[0] is the same button as _coop2_button, so one tap runs this handler first and
		// then the Set2PlayerMode handler added below.
		myButtons[0].onTap += () => {
			_ClearAllCheckedButton(0);
		};

		buttonGroup._coop2_button.onTap += () => {
			AudioController.sfx.Play(TOS.SfxId.OPTION_ON);
			Set2PlayerMode();
		};
		confirmButton.onTap += () => {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			confirmOnclicked();
		};
		buttonGroup._floorChange_button.onTap += () => {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			floorChangeOnclicked();
		};

		// A nonzero visit flag hides the room-owner controls; OnMasterSwitched shows them again
		// when the local player becomes master.
		if(isVisit != 0 ) {
			myButtons[0].enable = false;

			buttonGroup._floorChange_button.gameObject.SetActive(false);
			buttonGroup._floorChange_button.enable = false;
			confirmButton.gameObject.SetActive(false);
			private_check_T.gameObject.SetActive(false);
		}

		// Check the default first button.
		myRadioButtons[mySelectedMode].selected = true;
		_ReloadTextView(mySelectedMode);

		_ReloadSetting();

		if(Game.runtimeData.isInMultiPlayLobby) {
			MultiPlay_Lobby_View_Data.GetInstance().RegisterViewListener(this);
		}
	}

	/// <summary>
	/// Sets two-player mode with shared stamina and stores the mode and selection in the bag. It
	/// then finds the floor again by floorID and redraws the text and icon; a floor costing 15
	/// stamina shows 7 per player.
	/// </summary>
	public void Set2PlayerMode() {
		selectGameMode = MPGame.GameMode.Coop2Players;
		isCoop2PlayerMode = true;
		staminaMode = MPGame.StaminaOption.CoopShare;
		_ReloadSetting();

		_viewDataCache.setParamInt(DataKey_COOP_2P, isCoop2PlayerMode ? 1 : 0);

		foreach(RadioButton button in myRadioButtons) { button.selected = false; }
		radioButtonGroup._coop2_buttonr.selected = true;

		mySelectedMode = 0;
		_viewDataCache.setParamInt(DataKey_SELECT, mySelectedMode);

		// Must come before the reloads, because they read the floor object this call resolves.
		ChangeFloorDataAfterRoomUpdate();
		_ReloadTextView(0);
		_ReloadFloorText();
		_ReloadFloorIcon();
	}

	public void Set3PlayerMode() {
	}

	/// <summary>
	/// Plays the tap sound, records the tapped index in both selection fields and the bag, and
	/// selects only that radio button.
	/// </summary>
	void _ClearAllCheckedButton(int clicked) {
		AudioController.sfx.Play(TOS.SfxId.OPTION_ON);

		defSelectedMode = clicked;
		mySelectedMode = clicked;
		_viewDataCache.setParamInt(DataKey_SELECT, mySelectedMode);

		for(int i=0; i<myRadioButtons.Count; i++) {
			if(i == clicked) {
				myRadioButtons[i].selected = true;
			} else {
				myRadioButtons[i].selected = false;
			}
		}
		_ReloadTextView(clicked);
	}

	/// <summary>
	/// Index 1 shows the second description; 0 and any other index fall through to the default
	/// description.
	/// </summary>
	void _ReloadTextView(int index) {
		int content = 0;
		if(floor.stage.type != Stage.Type.HIDDEN || allfloor == 1) {
			content = MPGameLogic.GetInstance().GetConfig().staminaForCasualGame;
		} else {
			content = floor.stamina;
		}

		switch(index)
		{
		case 0:
		default:
			// assign end description
			scrollMessage.Setup(Locale.t("LABEL_1055"), DialogBuilder.ScrollTextAlign.Left);
		break;

		case 1:
			// assign end description
			scrollMessage.Setup(Locale.t("LABEL_1056"), DialogBuilder.ScrollTextAlign.Left);
		break;
		}
	}

	void _ReloadFloorIcon() {
		// In the all-floor display the generic icon is shown and the card icon is disabled.
		// Otherwise the card icon is built once under cardIcon_T, reinitialised on later calls,
		// and set to scale 1 with no hover or long tap.
		if(allfloor == 1) {
			frag_T.gameObject.SetActive(true);
			if(_cardIcon != null)
				_cardIcon.enable = false;
		} else if(floor != null) {
			frag_T.gameObject.SetActive(false);
			if(_cardIcon == null) {
				_cardIcon = CardIcon.Create(new Card(floor.monsterId, 1, 1, 0, 0, 0), cardIcon_T);
			} else {
				_cardIcon.Init(new Card(floor.monsterId, 1, 1, 0, 0, 0));
			}
			_cardIcon.localScaleX = 1.0f;
			_cardIcon.localScaleY = 1.0f;
			_cardIcon.enable = true;
			_cardIcon.enableHover = false;
			_cardIcon.CleanLongTap();
		}
	}

	void _ReloadFloorText() {
		if(allfloor == 1) {
			textViewGroup.floorName_tc.Text = Common.ColorText(Locale.t("MENU_140"), 255, 255, 255);
			textViewGroup.floorLimit_tc.Text = Common.ColorText(Locale.t("LABEL_28", "@num", Locale.t("MENU_140_1")), 129, 255, 103);
			// The per-player stamina uses integer division: 15 stamina shows 7 in two-player mode
			// and 5 in three-player mode.
			if(isCoop2PlayerMode || isCoop3PlayerMode) {
				int stamina = floor.stamina;
				if(isCoop2PlayerMode)
					stamina = floor.stamina / 2;
				if(isCoop3PlayerMode)
					stamina = floor.stamina / 3;
				textViewGroup.floorStamina_tc.Text = Common.ColorText(Locale.t("LABEL_27_1", "@num", stamina), 37, 240, 249);
			} else {
				textViewGroup.floorStamina_tc.Text = Common.ColorText(Locale.t("LABEL_27_1", "@num", floor.stamina), 37, 240, 249);
			}
		} else if(floor != null) {
			if(selectGameMode == MPGame.GameMode.Coop2Players || selectGameMode == MPGame.GameMode.Coop3Players) {
				int stamina = floor.stamina;
				if(selectGameMode == MPGame.GameMode.Coop2Players)
					stamina = floor.stamina / 2;
				if(selectGameMode == MPGame.GameMode.Coop3Players)
					stamina = floor.stamina / 3;
				textViewGroup.floorStamina_tc.Text = Common.ColorText(Locale.t("LABEL_27_1", "@num", stamina), 37, 240, 249);
			}

			Common.SetNormalFloor(
				floor,
				textViewGroup.floorName_tc,
				textViewGroup.floorLimit_tc,
				textViewGroup.floorStamina_tc
			);
		}
	}

	/// <summary>
	/// Shows the check-box sprite that matches isDetailedDisplay and keeps the bag in step with it.
	/// </summary>
	void _ReloadSetting() {
		spriteGroup.detailedDisplay_Sprite.SetSprite(isDetailedDisplay ? "CheckBoxOn" : "CheckBoxOff");
		_viewDataCache.setParamInt(DataKey_IS_DETAILED_DISPLAY, isDetailedDisplay ? 1 : 0);
	}

	MPGame.StaminaOption boolToStaminaOption(bool isRelaxMode) {
		return isRelaxMode ? MPGame.StaminaOption.Casual : MPGame.StaminaOption.Normal;
	}

	/// <summary>
	/// The per-player cost is rounded up, so 15 stamina in two-player mode costs 8. It reports too
	/// little stamina if that cost is above either the user's maximum or current stamina.
	/// </summary>
	bool isInsufficientStamina() {
		int stamina = floor.stamina;
		if(selectGameMode == MPGame.GameMode.Coop2Players) {
			stamina = (int)Math.Ceiling((double)stamina / 2.0f);
		} else if(selectGameMode == MPGame.GameMode.Coop3Players) {
			stamina = (int)Math.Ceiling((double)stamina / 3.0f);
		}

		if(Game.runtimeData.user.maxStamina < stamina) {
			return true;
		}
		if(Game.runtimeData.user.currentStamina < stamina) {
			return true;
		}
		return false;
	}

	void confirmOnclicked() {
		if (isInsufficientStamina()) {
			DialogBuilder builder = new DialogBuilder ();
			builder.SetTitle(Locale.t("DIALOG_74"));
			builder.AddButton(Locale.t("LABEL_OK"));
			builder.Show();
		} else {
			// In the all-floor display the room uses the first floor of the first normal floor
			// group in place of the shown floor.
			if (allfloor == 1) {
				floor = Game.runtimeData.multiplayFloorNormalList[0].Value[0];
				floorID = floor.floorId;
			}
			Watchdog.Log("[RoomSettingPrefab] FloorID: "+floorID+"Mode :"+mySelectedMode+" "+((allfloor == 1) ? "allmap" : "onemap") );

			var _view = (MPLobbyLogic.SettingView)_viewDataCache.paramObject("viewType");
			// A room is created only for the ListStory view type; for other types nothing happens
			// after the log line.
			if(_view == MPLobbyLogic.SettingView.ListStory) {
				MPLobbyLogic.GetInstance().CreateRoom(selectGameMode, true, floorID, MPGame.TeamMode.CoopSplit, staminaMode, isDetailedDisplay);
			}
		}
	}

	/// <summary>
	/// Stores the casual stamina value in the bag before handing the bag to the floor group list
	/// view.
	/// </summary>
	void floorChangeOnclicked() {
		_viewDataCache.setParamInt(DataKey_STAMINA, MPGameLogic.GetInstance().GetConfig().staminaForCasualGame);
		ViewController.SwitchView(ViewIndex.COOPPLAY_FLOORGROUPLIST, _viewDataCache);
	}

	/// <summary>
	/// Stops any running tween, snaps to startPositionX, and slides to targetPositionX; the return
	/// value is the slide time of 0.25 seconds.
	/// </summary>
	public float OnEnter (float delay)
	{
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(startPositionX, transform.localPosition.y, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("x", targetPositionX, "islocal", true, "time", 0.25f));
		return 0.25f;
	}

	public float OnExit (float delay)
	{
		if(Game.runtimeData.isInMultiPlayLobby) {
			MultiPlay_Lobby_View_Data.GetInstance().UnregisterViewListener(this);
		}

		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(targetPositionX, transform.localPosition.y, transform.localPosition.z);
		// iTween calls StopTextToggle by name on this object when the slide back finishes.
		iTween.MoveTo(gameObject, iTween.Hash("x", startPositionX, "islocal", true, "time", 0.25f, "oncomplete", "StopTextToggle"));
		return 0.25f;
	}

	void StopTextToggle() {
		PresetAnimation.ScrollMenuOptionTextToggle.Stop(textViewGroup.floorName_tc);
		PresetAnimation.ScrollMenuOptionTextToggle.Stop(textViewGroup.floorLimit_tc);
		PresetAnimation.ScrollMenuOptionTextToggle.Stop(textViewGroup.floorStamina_tc);
	}

	/// <summary>
	/// Searches every co-op group for floorID, and the last match wins if an ID appears twice. With
	/// no match it uses relaxFloor, which is set from the first co-op floor on first use. The
	/// result is written back to the bag.
	/// </summary>
	public void ChangeFloorDataAfterRoomUpdate() {
		floor = null;
		foreach (KeyValuePair<string, List<Floor>> pair in Game.runtimeData.multiplayFloorCoopList) {
			List<Floor> floors = pair.Value;
			// The loop variable hides the field, so the match is stored through this.floor.
			foreach(Floor floor in floors) {
				if(floor.floorId == floorID) {
					this.floor = floor;
				}
			}
		}

		if(floor == null) {
			if(relaxFloor == null) {
				floor = Game.runtimeData.multiplayFloorCoopList[0].Value[0];
				relaxFloor = floor;
			}
			else
				floor = relaxFloor;
		}
		floorID = floor.floorId;
		_viewDataCache.setParamObject(DataKey_FLOOR, floor); // Update to cache
	}

	#region IMPWaitingRoomListener
	public void OnPlayerListUpdated(MPWaitingRoom room) {}

	public void OnChatMessageReceived(int fromUid, string fromName, string message) {}

	public void OnPlayerPropertyUpdated (MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "") {}

	public void OnPlayerIsReadyReceived (int fromUid, string fromName, bool isReady) {}

	public void OnJoinedWaitingRoom (MPWaitingRoom room) {}

	public void OnPlayerJoined (MPWaitingRoom room, MPRoomPlayer player) {}

	public void OnPlayerQuited (MPWaitingRoom room, MPRoomPlayer player) {}

	public void OnMasterSwitched (MPWaitingRoom room, MPRoomPlayer master) {
		// Acts only when the room has a master and the local player is that master; it restores
		// the controls hidden for visitors and clears the visit flag in the bag.
		if(room.masterPlayer != null && room.IsMaster()) {
			myButtons[0].enable = true;

			buttonGroup._floorChange_button.gameObject.SetActive(true);
			buttonGroup._floorChange_button.enable = true;
			confirmButton.gameObject.SetActive(true);
			private_check_T.gameObject.SetActive(true);
			_viewDataCache.setParamInt(DataKey_ISVISIT, 0);
		}
	}

	public void OnCoopTeamUpdate (MPWaitingRoom room, MPRoomPlayer master) {}

	public void OnPlayerReconnected (MPWaitingRoom room, MPRoomPlayer player) {}

	public void OnPlayerBecomeInactive (MPWaitingRoom room, MPRoomPlayer player) {}

	public void OnPlayerKicked (MPWaitingRoom room, MPRoomPlayer player, string message) {}

	public void OnLocalPlayerDisconnected (MPWaitingRoom room) {}

	public void OnPlayerTeamUpdated (MPWaitingRoom room, MPRoomPlayer player) {}

	public void OnRoomSettingUpdated (MPWaitingRoom room, int changedProperties) {
		// Takes the floor from the game database by the current room's floor ID and redraws the
		// floor text and icon.
		floor = Game.database.floors[MPLobbyLogic.GetInstance().GetCurrentRoom().floorId];
		floorID = floor.floorId;
		_ReloadFloorText();
		_ReloadFloorIcon();
	}

	public void OnPlayerStatusUpdated (MPWaitingRoom room, MPRoomPlayer player) {}

	public void OnAllPlayersStatusReceived (MPWaitingRoom room) {}

	public void OnStartGameplayReceived (MPWaitingRoom room) {}

	public void OnLaunchGame (MPWaitingRoom room) {}

	public void OnLaunchGameFailed (MPGame.FailReason reason, object message) {}
	#endregion
}
