/*
 * Runs the cooperative-play lobby screen. Six team slots are each owned by one seated player, and
 * the shared coop team and helper live in the MultiPlay_Lobby_View_Data singleton, so they survive
 * trips to the team-selection view. Setup calls SetupLobby, which builds the buttons and panels,
 * seats the players and merges the other players' cards. ShouldEnterScene then builds the two-page
 * scroller, hooks touch events and calls StartLobby to fill the chat and pick the first page.
 * Waiting-room callbacks pull each player's submitted slots from the room and redraw the panels. A
 * player moves from NotReady to CoopTeamSubmitted to IsReady, and the footer's Ready checks gate
 * the master's launch and each guest's ready state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBDEZA;
using TOS;

/// <summary>
/// Registered as a notification observer for profile pictures in SetupLobby and as a view listener
/// in Setup, and unregistered from both in ShouldExitScene.
/// </summary>
public class CoopPlay_Lobby_View : View, OBDEZA.IMNotificationObserver, IMPViewListener, IMPWaitingRoomListener
{
	public const string KEY_SELECTED_HELPER = "KEY_SELECTED_HELPER";

	/// <summary>
	/// Maps each of the six team slots to the 1-based coop index of the player who owns it. Slot 5
	/// is the helper slot. SetupUI fills it, for example {1,1,1,2,2,2} for two players, so it must
	/// run before anything that reads this array.
	/// </summary>
	private int[] _playerMonsterIndex;

	private int[] _coopPlayerSlot;

	public string DataKey_COOP_2P = "coop_mode_2player";

	public string DataKey_COOP_3P = "coop_mode_3player";

	private bool hasStartLobby = false;

	public UnityEngine.Transform fullTeamPanelContainer_T;

	public TeamViewFullTeamPanel fullTeamPanel;

	public UnityEngine.Transform selectionPanelContainer_T;

	public UnityEngine.Transform dataPanelContainer_T;

	public TeamViewDataPanel dataPanel;

	public TeamViewSkillsPanel skillsPanel;

	public UnityEngine.Transform footerPanelContainer_T;

	public PlayConfirm_FooterPanel_CoopPlay footerInfoPanel;

	public UnityEngine.ParticleSystem[] warning_PS;

	public UnityEngine.GameObject[] overlay;

	public SingleButton[] confirmTeamButtons;

	public UnityEngine.Transform[] twoPlayerButtonPos;

	public UnityEngine.Transform[] threePlayerButtonPos;

	public UnityEngine.Transform detailedDisplay_Container_T;

	public TextContent teamModeRemind_TC;

	public TextContent firstInRemind_TC;

	public TextContent detailedDisplayTitle_TC;

	public SingleButton detailedDisplayButton;

	public SimpleMovementObject L_arrow;

	public SimpleMovementObject R_arrow;

	public SimpleChatRoom chatRoom;

	public UnityEngine.Transform miniPlayerInfoRoot_T;

	public List<MiniPlayerInfoPanel> miniPlayerInfoPanels = new List<MiniPlayerInfoPanel>(3);

	public Button templateMessageBtn;

	public UnityEngine.Transform scrollRoot_T;

	private iScroll_Horizon scroll;

	private float contentWidth;

	/// <summary>
	/// Width of one scroll page. Page n rests at local x = -n * 640, which Update, toPanel and the
	/// content width all use.
	/// </summary>
	private readonly float PANEL_WIDTH = 640f;

	/// <summary>
	/// Highest page index, so there are two pages, 0 and 1. Every page change is clamped to the
	/// range 0 to this value.
	/// </summary>
	private readonly int MAX_PANEL_INDEX = 1;

	/// <summary>
	/// A last finger move longer than this many units flips the page on finger up, however short
	/// the whole drag was.
	/// </summary>
	public float QUICK_MOVE_LIMIT = 30f;

	/// <summary>
	/// A whole drag longer than this flips the page on finger up when the last move was not fast
	/// enough.
	/// </summary>
	public float MOVE_LIMIT = 250f;

	public float MOVE_OMIT_LIMIT_X = 5f;

	public float MOVE_OMIT_LIMIT_Y = 25f;

	private View.ViewData _viewData = new View.ViewData();

	public Button detectArea;

	public int currentPageIndex;

	public UnityEngine.GameObject[] panelRoots;

	/// <summary>
	/// Passed to the next view as the MULTIPLAY_WAIT_TIME parameter when Back is pressed.
	/// </summary>
	public int multiplayReconnectWaitTime = 2000;

	public int color;

	private Card _helperCard;

	private TeamSlot _teamSlot;

	private Team _updatedTeam;

	/// <summary>
	/// Team list that OnExitDidFinish and SaveTeam save, and that F1 prints. Nothing is saved while
	/// it is null.
	/// </summary>
	private List<Team> _temporaryTeams;

	private readonly int MAX_ENTRY = 4;

	private Floor _floor;

	/// <summary>
	/// The local room player, filled lazily by GetSelf. Nothing in this class resets it.
	/// </summary>
	private MPRoomPlayer self;

	private bool isTeamChanged = false;

	public tk2dSlicedSprite[] bgs;

	private List<TemplateMessage_Prefab> _templateMessageGroup;

	public UnityEngine.Transform templateMessagesParent;

	public UnityEngine.BoxCollider blockForTemplateMessage;

	public List<System.Action> imPicDownloadAction = new List<System.Action>();

	/// <summary>
	/// Share target chosen in the selection dialog. It is reset to NONE each time the dialog opens.
	/// </summary>
	private CoopPlay_Lobby_View.SelectionType selectionType;

	/// <summary>
	/// The ranked-mode waiting popup. It is compared with PopUpDialog.instance to tell whether it
	/// is still the popup on screen.
	/// </summary>
	private PopUpDialog waitingDialog;

	/// <summary>
	/// Cleared when the Ready checks send the user into an inventory or stamina flow that leaves
	/// this view, so OnExitDidFinish skips saving the teams.
	/// </summary>
	private bool shouldSaveTeam = true;

	/// <summary>
	/// Stored in the lobby data singleton rather than on the view, so edits made in the
	/// team-selection view are seen here when the view is rebuilt.
	/// </summary>
	private Team _currentTeam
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

	/// <summary>
	/// Like the team, the helper lives in the singleton so it outlives this view instance.
	/// </summary>
	private Helper _helper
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
	/// Adds up the size of every card in the slots owned by the local player and skips empty slots.
	/// For example, local index 1 in a two-player room with sizes 10 and 12 in slots 0 and 1 and
	/// slot 2 empty gives 22. It is 0 when there is no team.
	/// </summary>
	private int _currentTeamCost
	{
		get
		{
			int cost = 0;
			if (this._currentTeam != null)
			{
				for (int i = 0; i < this._currentTeam.cards.Count; i++)
				{
					if (this.GetSelf().coopPlayerIndex == this._playerMonsterIndex[i] && this._currentTeam.cards[i] != null)
					{
						cost += this._currentTeam.cards[i].size;
					}
				}
			}
			return cost;
		}
	}

	/// <summary>
	/// Splits the user's team size limit evenly among the room's seats using integer division, for
	/// example 50 / 3 = 16. _isTeamOverCost compares the owned cost against this.
	/// </summary>
	private int _teamSize
	{
		get
		{
			return Game.runtimeData.user.teamSize / this.GetCurrentRoom().maxPlayers;
		}
	}

	/// <summary>
	/// Returns the helper's card, or null when no helper is chosen. The team panels and skill
	/// lookups treat null as no helper.
	/// </summary>
	public Card GetHelperCard()
	{
		if (this._helper != null)
		{
			return this._helper.helperCard;
		}
		return null;
	}

	/// <summary>
	/// Returns null when the lobby logic singleton is missing. Most other members call the room
	/// without checking it.
	/// </summary>
	public MPWaitingRoom GetCurrentRoom()
	{
		if (MPLobbyLogic.GetInstance() != null)
		{
			return MPLobbyLogic.GetInstance().GetCurrentRoom();
		}
		return null;
	}

	/// <summary>
	/// Finds the local player in the current room by uid on first use and keeps that object for
	/// later calls.
	/// </summary>
	public MPRoomPlayer GetSelf()
	{
		if (this.self == null && MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			this.self = MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerByUid(Game.runtimeData.user.uid);
		}
		return this.self;
	}

	public IList<MPRoomPlayer> GetPlayerList()
	{
		return this.GetCurrentRoom().GetPlayerList();
	}

	/// <summary>
	/// Copies the room's list first, so removing self leaves the room's own list untouched. It
	/// returns an empty list when there is no room.
	/// </summary>
	public List<MPRoomPlayer> GetPlayerList_WithoutSelf()
	{
		List<MPRoomPlayer> players = new List<MPRoomPlayer>();
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			players = System.Linq.Enumerable.ToList<MPRoomPlayer>(MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerList());
			players.Remove(this.GetSelf());
		}
		return players;
	}

	/// <summary>
	/// Returns one more than the highest displayColor among the room's players. For example, colors
	/// 1 and 3 give 4, and an empty room gives 1.
	/// </summary>
	private int GetPlayerColor(int newJoinUID)
	{
		List<MPRoomPlayer> players = new List<MPRoomPlayer>();
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			players = System.Linq.Enumerable.ToList<MPRoomPlayer>(MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerList());
		}
		int highestColor = 0;
		using (IEnumerator<MPRoomPlayer> enumerator = players.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				MPRoomPlayer current = enumerator.Current;
				if (highestColor < current.displayColor)
				{
					highestColor = current.displayColor;
				}
			}
		}
		highestColor++;
		return highestColor;
	}

	/// <summary>
	/// When these are the room's own player objects, each assignment raises the maximum, so players
	/// that all start at 0 get 1, 2, 3 in list order.
	/// </summary>
	private void GetAllPlayerColor(List<MPRoomPlayer> players)
	{
		foreach (MPRoomPlayer current in players)
		{
			current.displayColor = this.GetPlayerColor(current.uidAsInt);
		}
	}

	/// <summary>
	/// Builds one confirm button per seat, places the buttons for two or three players, tints each
	/// slot's warning particles by owner and sets the slot owner map. Any other room size logs an
	/// error and goes to the world map.
	/// </summary>
	public void SetupUI()
	{
		this.confirmTeamButtons = new SingleButton[this.GetCurrentRoom().maxPlayers];
		for (int i = 0; i < this.GetCurrentRoom().maxPlayers; i++)
		{
			this.confirmTeamButtons[i] = SingleButton.Create(this.selectionPanelContainer_T);
			this.confirmTeamButtons[i].SetUp("P" + i);
			this.confirmTeamButtons[i].transform.localScale = new UnityEngine.Vector3(0.75f, 0.75f, 1f);
		}
		switch (this.GetCurrentRoom().maxPlayers)
		{
		case 2:
			this.confirmTeamButtons[0].transform.position = this.twoPlayerButtonPos[0].position;
			this.confirmTeamButtons[1].transform.position = this.twoPlayerButtonPos[1].position;
			// 6 / maxPlayers slots belong to each player. With two players, slots 0 to 2 are red
			// and slots 3 to 5 are blue.
			for (int j = 0; j < 6 / this.GetCurrentRoom().maxPlayers; j++)
			{
				this.warning_PS[j].startColor = new UnityEngine.Color(1f, 0f, 0f, this.warning_PS[j].startColor.a);
			}
			for (int k = 6 / this.GetCurrentRoom().maxPlayers; k < 6; k++)
			{
				this.warning_PS[k].startColor = new UnityEngine.Color(0f, 0f, 1f, this.warning_PS[k].startColor.a);
			}
			// Player 1 owns slots 0 to 2 and player 2 owns slots 3 to 5, including the helper slot
			// 5.
			this._playerMonsterIndex = new int[]
			{
				1,
				1,
				1,
				2,
				2,
				2
			};
			break;
		case 3:
			this.confirmTeamButtons[0].transform.position = this.threePlayerButtonPos[0].position;
			this.confirmTeamButtons[1].transform.position = this.threePlayerButtonPos[1].position;
			this.confirmTeamButtons[2].transform.position = this.threePlayerButtonPos[2].position;
			for (int l = 0; l < 6 / this.GetCurrentRoom().maxPlayers; l++)
			{
				this.warning_PS[l].startColor = new UnityEngine.Color(1f, 0f, 0f, this.warning_PS[l].startColor.a);
			}
			// With three players, the loops tint two slots per player: 0 and 1 red, 2 and 3 blue,
			// 4 and 5 green.
			for (int m = 6 / this.GetCurrentRoom().maxPlayers; m < 6 / this.GetCurrentRoom().maxPlayers * 2; m++)
			{
				this.warning_PS[m].startColor = new UnityEngine.Color(0f, 0f, 1f, this.warning_PS[m].startColor.a);
			}
			for (int n = 6 / this.GetCurrentRoom().maxPlayers * 2; n < 6; n++)
			{
				this.warning_PS[n].startColor = new UnityEngine.Color(0f, 1f, 0f, this.warning_PS[n].startColor.a);
			}
			// Each player owns two slots, and player 3 owns the helper slot 5.
			this._playerMonsterIndex = new int[]
			{
				1,
				1,
				2,
				2,
				3,
				3
			};
			break;
		default:
			UnityEngine.Debug.LogError("[Coop mode] Wrong number of player");
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
			break;
		}
		// The alone-in-room reminder starts visible. ReloadMiniPlayerInfos hides it again once
		// other players are listed.
		this.firstInRemind_TC.gameObject.SetActive(true);
		this.firstInRemind_TC.Text = Locale.t("LABEL_1046");
	}

	/// <summary>
	/// Without a current room it returns before building the lobby. The view listener is registered
	/// last, so room callbacks arrive only after SetupLobby has built the panels they redraw.
	/// </summary>
	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		GuildWarController.GetInstance().UpdateGuildWarStatus(false);
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return;
		}
		this.ReloadTitleText(true);
		this._viewData = data;
		this.SetupLobby();
		MultiPlay_Lobby_View_Data.GetInstance().RegisterViewListener(this);
	}

	/// <summary>
	/// The room's coopPlayerSlot array holds one actor id per seat, with 0 meaning empty, and seat
	/// i gets coop index i + 1 both locally and in the room. For example, {7, 0, 9} gives actor 7
	/// index 1 and actor 9 index 3. The view data is reloaded when the local player is seated.
	/// </summary>
	public void SetupCoopPlayerIndex()
	{
		for (int i = 0; i < this.GetCurrentRoom().coopPlayerSlot.Length; i++)
		{
			if (this.GetCurrentRoom().coopPlayerSlot[i] != 0)
			{
				int actorId = this.GetCurrentRoom().coopPlayerSlot[i];
				MPRoomPlayer playerByActorId = this.GetCurrentRoom().GetPlayerByActorId(actorId);
				if (playerByActorId != null)
				{
					playerByActorId.coopPlayerIndex = i + 1;
					this.GetCurrentRoom().SetCoopPlayerIndex(playerByActorId.pid, i + 1);
					if (playerByActorId.isLocal)
					{
						this.ReloadViewData(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Order matters. SetupUI creates the slot owner map that SetupCoopPlayerIndex and UpdateTeam
	/// read, and the panel prefabs must be loaded before anything calls Setup on them.
	/// </summary>
	public void SetupLobby()
	{
		this.SetupUI();
		this.fullTeamPanel = ResourcesManager.PrefabLoader.Load<TeamViewFullTeamPanel>(ResourcesManager.PrefabLoader.ID.TeamFullTeamPanel_Prefab, this.fullTeamPanelContainer_T);
		this.dataPanel = ResourcesManager.PrefabLoader.Load<TeamViewDataPanel>(ResourcesManager.PrefabLoader.ID.TeamDataPanel_Prefab, this.dataPanelContainer_T);
		this.footerInfoPanel = ResourcesManager.PrefabLoader.Load<PlayConfirm_FooterPanel_CoopPlay>(ResourcesManager.PrefabLoader.ID.FooterPanel_CoopPlay, this.footerPanelContainer_T);
		// Unregistering before registering keeps a repeated SetupLobby from registering the
		// observer twice.
		OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
		OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.GET_SOCIAL_IM_PIC);
		Game.runtimeData.overrideTeam.cards.Clear();
		this.SetupCoopPlayerIndex();
		this.UpdateTeam();
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		this.UpdateTitleRightButton();
	}

	/// <summary>
	/// Shows the team-skill list for the current team, adding the helper's card to the lookup when
	/// a helper exists.
	/// </summary>
	private void UpdateTitleRightButton()
	{
		base.titleBar.EnableButton(Locale.t("LABEL_448"), MenuTitleBar.ButtonType.TEAMSKILL, delegate
		{
			if (this._helper == null)
			{
				this._ShowTeamSkills(Team.GetAvailableTeamSkills(this._currentTeam, null, null));
			}
			else
			{
				this._ShowTeamSkills(Team.GetAvailableTeamSkills(this._currentTeam, this.GetHelperCard(), null));
			}
		}, 0);
	}

	/// <summary>
	/// Shows the room code only in the two coop game modes and dashes otherwise. The share button
	/// is offered only to the master when the team mode is CoopSplit.
	/// </summary>
	public void SetHeader()
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return;
		}
		MPWaitingRoom currentRoom = MPLobbyLogic.GetInstance().GetCurrentRoom();
		MenuLayer.GetHeader().SetCoorp(true);
		MenuLayer.GetHeader().SetRmID((currentRoom.gameMode == MPGame.GameMode.Coop2Players || currentRoom.gameMode == MPGame.GameMode.Coop3Players) ? currentRoom.code : "------");
		MenuLayerMultiPlayHeader.UpdateInfo((currentRoom.gameMode == MPGame.GameMode.Coop2Players || currentRoom.gameMode == MPGame.GameMode.Coop3Players) ? currentRoom.code : "------", Game.runtimeData.user.multiplayRecordData.scores.ToString(), Game.runtimeData.user.multiplayRecordData.wins.ToString(), Game.runtimeData.user.currentStreak.ToString(), (currentRoom.gameMode == MPGame.GameMode.Ranking) ? true : false, Game.runtimeData.user.multiplayGroup, Game.runtimeData.user.multiplaySubGroup);
		if (currentRoom.teamMode == MPGame.TeamMode.CoopSplit && currentRoom.IsMaster())
		{
			MenuLayerMultiPlayHeader.SetShareButton(true);
			MenuLayerMultiPlayHeader.SetShareButton(delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.ShowSelectionDialog();
			});
		}
		else
		{
			MenuLayerMultiPlayHeader.SetShareButton(false);
		}
	}

	/// <summary>
	/// Offers guild chat only to users in a guild that is not a world guild, and always offers
	/// LINE. The first option is preselected by running its action, so selectionType starts as
	/// GUILD_CHAT when that option exists and as LINE otherwise.
	/// </summary>
	public void ShowSelectionDialog()
	{
		this.selectionType = CoopPlay_Lobby_View.SelectionType.NONE;
		List<LuckyDrawFriendOption> options = new List<LuckyDrawFriendOption>();
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("LABEL_578_1", new object[]
		{
			"@name",
			MPLobbyLogic.GetInstance().GetCurrentRoom().code
		}), 1.3f, 0.1f);
		if (Game.runtimeData.user.guild != null && !Game.runtimeData.user.guild.isWorldGuild)
		{
			LuckyDrawFriendOption option = ResourcesManager.PrefabLoader.Load<LuckyDrawFriendOption>(ResourcesManager.PrefabLoader.ID.LuckyDrawFriendOption_Prefab);
			option.Init(MenuIcon.IconType.GUILD_CHAT, Locale.t("LABEL_352"), Locale.t("LABEL_441"), delegate
			{
				this.selectionType = CoopPlay_Lobby_View.SelectionType.GUILD_CHAT;
				option.selected = true;
			});
			options.Add(option);
		}
		LuckyDrawFriendOption option2 = ResourcesManager.PrefabLoader.Load<LuckyDrawFriendOption>(ResourcesManager.PrefabLoader.ID.LuckyDrawFriendOption_Prefab);
		option2.Init(MenuIcon.IconType.LINE, Locale.t("LABEL_874"), Locale.t("LABEL_872"), delegate
		{
			this.selectionType = CoopPlay_Lobby_View.SelectionType.LINE;
			option2.selected = true;
		});
		options.Add(option2);
		int index = 0;
		options.ForEach(delegate(LuckyDrawFriendOption option)
		{
			if (index == 0)
			{
				option.selected = true;
				if (option.onSelectedAction != null)
				{
					option.onSelectedAction.Invoke();
				}
			}
			// Tapping an option clears the selected flag on every option and then runs that
			// option's action, which marks it and records the share target.
			dialogBuilder.AddLinearSubView_V(option.gameObject, delegate
			{
				options.ForEach(delegate(LuckyDrawFriendOption thisOption)
				{
					thisOption.selected = false;
				});
				if (option.onSelectedAction != null)
				{
					option.onSelectedAction.Invoke();
				}
			}, index == 0, false, false, null, false);
			index++;
		});
		// Acts on the recorded target. CLIPBOARD and NONE do nothing here.
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
		{
			CoopPlay_Lobby_View.SelectionType selectionType = this.selectionType;
			if (selectionType != CoopPlay_Lobby_View.SelectionType.GUILD_CHAT)
			{
				if (selectionType == CoopPlay_Lobby_View.SelectionType.LINE)
				{
					// Builds the share link from the configured base URL with the view-index and
					// room-code query parameters. The localized message is URL-escaped before it
					// is appended to the LINE URL.
					string viewIndexParam = Core.Config.LINE_ENTER_COOPPLAY_VIEWINDEX + "=" + 195001;
					string roomCodeParam = Core.Config.LINE_ENTER_ROOM_CODE + "=" + MPLobbyLogic.GetInstance().GetCurrentRoom().code;
					string url = Game.runtimeData.lineShareURL;
					url = url + "?" + viewIndexParam + "&" + roomCodeParam;
					string message = Locale.t("LABEL_1058", new object[]
					{
						"@floor_name",
						Game.runtimeData.currentFloor.name,
						"@url",
						url
					});
					message = UnityEngine.WWW.EscapeURL(message);
					string lineUrl = Core.Config.LINE_CHANGE_HELPER_URL + message;
					UnityEngine.Application.OpenURL(lineUrl);
				}
			}
			else if (Game.runtimeData.user.guild != null && !Game.runtimeData.user.guild.isWorldGuild && MPLobbyLogic.GetInstance().GetCurrentRoom() != null && MPLobbyLogic.GetInstance().GetCurrentRoom().masterPlayer != null)
			{
				// Shares the master's name, the room code, the floor and the stamina option.
				// LoadFloor also sets the current stage and floor as it does this.
				ChatManager.SendIrcMessage(ChatManager.MessageType.SHARE_MP_ROOM, new MPRoomInfo_GuildChat(MPLobbyLogic.GetInstance().GetCurrentRoom().masterPlayer.name, MPLobbyLogic.GetInstance().GetCurrentRoom().code, this.LoadFloor(), MPLobbyLogic.GetInstance().GetCurrentRoom().staminaOption), string.Empty);
			}
		}, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.Show(false, null, false, false, null);
	}

	/// <summary>
	/// Both branches open the same view, so a tap opens coop team selection whenever the tapped
	/// slot is owned by the local player and that player is still NotReady. backViewIndex brings
	/// the user back to this lobby.
	/// </summary>
	public void OnTeamTap(int index, Card card)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		this.SetTeam_Helper_Data();
		View.ViewData viewData = new View.ViewData();
		viewData.backViewIndex = ViewIndex.COOPPLAY_LOBBY;
		if (this._playerMonsterIndex[index] == this.GetSelf().coopPlayerIndex && index < 5 && this.GetSelf().playerStatusDetails == MPGame.PlayerStatus.NotReady)
		{
			ViewController.SwitchView(ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI, null, viewData);
		}
		else if (this._playerMonsterIndex[index] == this.GetSelf().coopPlayerIndex && this.GetSelf().playerStatusDetails == MPGame.PlayerStatus.NotReady)
		{
			ViewController.SwitchView(ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI, null, viewData);
		}
	}

	/// <summary>
	/// A full inventory disconnects and returns to the world map. No current room shows the
	/// disconnect dialog. Either way the scene is refused.
	/// </summary>
	public override bool ShouldEnterScene()
	{
		Owl.instance.Kill();
		if (Game.runtimeData.user.inventory.isAnyOneFull)
		{
			MPLobbyLogic.GetInstance().Disconnect();
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
			return false;
		}
		base.ShouldEnterScene();
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			MultiPlay_Lobby_Listener.ShowDisconnectDialog();
			return false;
		}
		this.SetHeader();
		// Content width becomes 640 * 1 + 1 = 641, which is the scroll range between the two
		// pages.
		this.contentWidth = this.PANEL_WIDTH * (float)this.MAX_PANEL_INDEX + 1f;
		this.scroll = new iScroll_Horizon(this.scrollRoot_T.gameObject, this.contentWidth, this.detectArea.GetComponent<UnityEngine.Collider>().bounds.size.x, null);
		this.scroll.OMIT_MOVE_X_LIMIT = 20f;
		this.scroll.SPEED_SPRINGNESS = 0f;
		// The global move and up handlers are removed in OnExitDidFinish.
		this.detectArea.onFingerDown += new System.Action<UnityEngine.Vector2>(this._OnFingerDown);
		iTouch.onGlobalFingerMove += new System.Action<UnityEngine.Vector2>(this._OnFingerMove);
		iTouch.onGlobalFingerUp += new System.Action(this._OnFingerUp);
		this.StartLobby();
		return true;
	}

	/// <summary>
	/// The join messages are added only when the chat is empty, so messages replayed from the cache
	/// are not repeated. Ranking mode locks the scroller on page 1, and other modes start on page
	/// 0. Pages other than the current one stay hidden until OnEnterDidFinish activates them all.
	/// </summary>
	public void StartLobby()
	{
		this.ReloadViewData(true);
		this.SetupChatRoom();
		if (this.chatRoom.messageDatas.Count == 0)
		{
			this.addInRoomMessage(System.Linq.Enumerable.ToList<MPRoomPlayer>(MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerList()));
		}
		if (this.CurrentGameMode() == MPGame.GameMode.Ranking)
		{
			this.scroll.SetEnable(false);
			this.toPanel(1, false);
		}
		else
		{
			this.toPanel(0, false);
		}
		this.ActivatePanels(false);
		Game.runtimeData.isInMultiPlayLobby = true;
		this.SetArrow();
	}

	/// <summary>
	/// Does nothing until the team and data panel exist. The team mode decides who may tap slots:
	/// everyone in CoopSplit and SelfTeam, only the master in HostTeam, and nobody in SuggestTeam.
	/// Locked players get the reminder and a disabled title button. Guests then get their view
	/// locked or unlocked to match their ready state.
	/// </summary>
	public void ReloadViewData(bool first = false)
	{
		if (this._currentTeam == null)
		{
			return;
		}
		if (this.dataPanel == null)
		{
			return;
		}
		this.dataPanel.Setup(Game.runtimeData.user, this._currentTeam, this.GetHelperCard(), string.Empty, null, false, true);
		switch (this.GetTeamMode())
		{
		case MPGame.TeamMode.CoopSplit:
		case MPGame.TeamMode.SelfTeam:
			this.fullTeamPanel.Setup(this._currentTeam, this.GetHelperCard(), new System.Action<int, Card>(this.OnTeamTap));
			base.titleBar.EnableButton();
			this.DisableReminder();
			break;
		case MPGame.TeamMode.HostTeam:
			if (this.GetSelf().isMasterClient)
			{
				this.fullTeamPanel.Setup(this._currentTeam, this.GetHelperCard(), new System.Action<int, Card>(this.OnTeamTap));
				base.titleBar.EnableButton();
				this.DisableReminder();
				break;
			}
			this.fullTeamPanel.Setup(this._currentTeam, this.GetHelperCard(), null);
			base.titleBar.DisableButton();
			this.SetupTeamModeReminder(MPGame.TeamMode.HostTeam);
			break;
		case MPGame.TeamMode.SuggestTeam:
			this.fullTeamPanel.Setup(this._currentTeam, this.GetHelperCard(), null);
			base.titleBar.DisableButton();
			this.SetupTeamModeReminder(MPGame.TeamMode.SuggestTeam);
			break;
		}
		this.SetupWarning();
		this.SetupStatusButton();
		this.skillsPanel.Setup(this._currentTeam.leaderCard, this.GetHelperCard());
		List<TeamSkill> availableTeamSkills = Team.GetAvailableTeamSkills(this._currentTeam, this.GetHelperCard(), null);
		this.ReloadViewPlayerInfos();
		this._floor = this.LoadFloor();
		this._ReloadFooter(this._currentTeam, this.GetHelperCard());
		if (!this.GetSelf().isMasterClient)
		{
			this.Ready_LockView(this.GetSelf().isReady);
		}
	}

	/// <summary>
	/// Creates the three mini panels on first use and only refreshes them afterwards.
	/// </summary>
	public void ReloadViewPlayerInfos()
	{
		List<MPRoomPlayer> playerList_WithoutSelf = this.GetPlayerList_WithoutSelf();
		if (this.miniPlayerInfoPanels.Count == 0)
		{
			this.SetupMiniPlayerInfos(playerList_WithoutSelf);
		}
		else
		{
			this.ReloadMiniPlayerInfos(playerList_WithoutSelf);
		}
	}

	/// <summary>
	/// Looks up the room's floor and makes it the current stage and floor. The footer and
	/// isInsufficientStamina read those runtime values, so this must run before them.
	/// </summary>
	private Floor LoadFloor()
	{
		Floor result = null;
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			int floorID = MPLobbyLogic.GetInstance().GetCurrentRoom().floorId;
			result = Game.database.floors[floorID];
		}
		if (result != null)
		{
			Game.runtimeData.currentStage = result.stage;
			Game.runtimeData.currentFloor = result;
		}
		return result;
	}

	/// <summary>
	/// Passes whether the stamina option is Casual and whether the mode is Ranking to the footer,
	/// then rebuilds the ready button and recomputes its glow.
	/// </summary>
	private void _ReloadFooter(Team currentTeam, Card helperCard)
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return;
		}
		this.footerInfoPanel.Setup(Game.runtimeData.currentStage, Game.runtimeData.currentFloor, currentTeam, helperCard, Game.runtimeData.user, (MPLobbyLogic.GetInstance().GetCurrentRoom().staminaOption == MPGame.StaminaOption.Casual) ? true : false, (MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == MPGame.GameMode.Ranking) ? true : false);
		this.SetReadyButton(this.footerInfoPanel.button, this.GetSelf().isReady);
		this._lightUpButton(false);
	}

	/// <summary>
	/// The first call only stores the title. Later calls also push it to the title bar, which
	/// exists once the view is set up.
	/// </summary>
	private void ReloadTitleText(bool isfirst)
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return;
		}
		this._titleName = Locale.t("LABEL_1049");
		if (!isfirst)
		{
			base.titleBar.Setup(this._titleName);
		}
	}

	/// <summary>
	/// Shows the reminder text with a heartbeat animation. DisableReminder hides it and stops the
	/// animation.
	/// </summary>
	public void SetupReminder(string str)
	{
		this.teamModeRemind_TC.Text = str;
		this.teamModeRemind_TC.gameObject.SetActive(true);
		PresetAnimation.HeartBeat.Start(this.teamModeRemind_TC.gameObject);
	}

	public void DisableReminder()
	{
		this.teamModeRemind_TC.gameObject.SetActive(false);
		PresetAnimation.HeartBeat.Stop(this.teamModeRemind_TC.gameObject);
	}

	/// <summary>
	/// Ranking mode always shows an empty reminder, whatever the team mode.
	/// </summary>
	public void SetupTeamModeReminder(MPGame.TeamMode mode)
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == MPGame.GameMode.Ranking)
		{
			this.SetupReminder(string.Empty);
			return;
		}
		switch (mode)
		{
		case MPGame.TeamMode.SelfTeam:
		case MPGame.TeamMode.CoopSplit:
			this.SetupReminder(Locale.t("LABEL_546"));
			return;
		case MPGame.TeamMode.HostTeam:
			this.SetupReminder(Locale.t("LABEL_547"));
			return;
		case MPGame.TeamMode.SuggestTeam:
			this.SetupReminder(Locale.t("LABEL_548"));
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// True when any slot the local player owns holds a card, or when that player owns the helper
	/// slot 5 and a helper card is set.
	/// </summary>
	public bool HasSelectedCard()
	{
		for (int i = 0; i < this._currentTeam.cards.Count; i++)
		{
			if (this._playerMonsterIndex[i] == this.GetSelf().coopPlayerIndex && this._currentTeam.cards[i] != null)
			{
				return true;
			}
		}
		return this._playerMonsterIndex[5] == this.GetSelf().coopPlayerIndex && this.GetHelperCard() != null;
	}

	/// <summary>
	/// Confirm buttons are indexed by coop index - 1. For the local player, NotReady shows a submit
	/// button only once a card is chosen, CoopTeamSubmitted shows a withdraw button, and IsReady
	/// leaves the button blocked. Other players' buttons are always blocked and only show whether
	/// they are still NotReady. Unseated players (index 0) are ignored.
	/// </summary>
	public void UpdateStatusButton(MPRoomPlayer player)
	{
		if (player.coopPlayerIndex > 0)
		{
			if (this.GetSelf().coopPlayerIndex == player.coopPlayerIndex)
			{
				this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].IsBlocked = false;
				switch (this.GetSelf().playerStatusDetails)
				{
				case MPGame.PlayerStatus.NotReady:
				default:
					if (this.HasSelectedCard())
					{
						this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].gameObject.SetActive(true);
						this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].SetUp(Locale.t("LABEL_1043"));
						// Submitting sends the team to the room, moves the local status to
						// CoopTeamSubmitted, broadcasts it and redraws the buttons and warnings.
						this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].onTap = delegate
						{
							this.SendTeam();
							this.GetSelf().playerStatusDetails = MPGame.PlayerStatus.CoopTeamSubmitted;
							MPLobbyLogic.GetInstance().SendLobby_PlayerStatusChanged(MPGame.PlayerStatus.CoopTeamSubmitted);
							this.SetupStatusButton();
							this.SetupWarning();
						};
						return;
					}
					this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].gameObject.SetActive(false);
					this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].onTap = null;
					return;
				case MPGame.PlayerStatus.CoopTeamSubmitted:
					this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].SetUp(Locale.t("LABEL_1044"));
					// Withdrawing resets the footer ready button, returns the local status to
					// NotReady and broadcasts it, which lets the player edit slots again.
					this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].onTap = delegate
					{
						this.SetReadyButton(this.footerInfoPanel.button, false);
						this.GetSelf().playerStatusDetails = MPGame.PlayerStatus.NotReady;
						MPLobbyLogic.GetInstance().SendLobby_PlayerStatusChanged(MPGame.PlayerStatus.NotReady);
						this.SetupStatusButton();
						this.SetupWarning();
					};
					return;
				case MPGame.PlayerStatus.IsReady:
					this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].SetUp(Locale.t("LABEL_1044"));
					this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].IsBlocked = true;
					this.confirmTeamButtons[this.GetSelf().coopPlayerIndex - 1].onTap = null;
					return;
				}
			}
			else
			{
				if (player.coopPlayerIndex > 0)
				{
					MPGame.PlayerStatus playerStatusDetails = player.playerStatusDetails;
					if (playerStatusDetails != MPGame.PlayerStatus.NotReady)
					{
						this.confirmTeamButtons[player.coopPlayerIndex - 1].SetUp(Locale.t("LABEL_OK"));
					}
					else
					{
						this.confirmTeamButtons[player.coopPlayerIndex - 1].SetUp(Locale.t("LABEL_1045"));
					}
					this.confirmTeamButtons[player.coopPlayerIndex - 1].IsBlocked = true;
					this.confirmTeamButtons[player.coopPlayerIndex - 1].gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Marks the seats that are taken, refreshes each taken seat's button and hides the buttons of
	/// empty seats. For example, a three-player room with seats 1 and 3 taken hides the second
	/// button.
	/// </summary>
	public void SetupStatusButton()
	{
		bool[] positionTaken = new bool[this.confirmTeamButtons.Length];
		for (int i = 0; i < positionTaken.Length; i++)
		{
			positionTaken[i] = false;
		}
		for (int j = 0; j < this.GetPlayerList().Count; j++)
		{
			if (this.GetPlayerList()[j].coopPlayerIndex > 0)
			{
				positionTaken[this.GetPlayerList()[j].coopPlayerIndex - 1] = true;
				this.UpdateStatusButton(this.GetPlayerList()[j]);
			}
		}
		for (int k = 0; k < positionTaken.Length; k++)
		{
			if (!positionTaken[k])
			{
				this.confirmTeamButtons[k].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shades the slots owned by other players and flashes warnings on the local player's empty
	/// slots, but only while that player is NotReady. The helper slot 5 is checked against the
	/// helper card instead of the team cards. Unseated players change nothing.
	/// </summary>
	public void SetupWarning()
	{
		if (this.GetSelf().coopPlayerIndex > 0)
		{
			for (int i = 0; i < this._currentTeam.cards.Count; i++)
			{
				if (this._playerMonsterIndex[i] == this.GetSelf().coopPlayerIndex)
				{
					this.overlay[i].SetActive(false);
					if (this._currentTeam.cards[i] == null && this.GetSelf().playerStatusDetails == MPGame.PlayerStatus.NotReady)
					{
						this.warning_PS[i].gameObject.SetActive(true);
					}
					else
					{
						this.warning_PS[i].gameObject.SetActive(false);
					}
				}
				else
				{
					this.overlay[i].SetActive(true);
				}
			}
			if (this._playerMonsterIndex[5] == this.GetSelf().coopPlayerIndex)
			{
				this.overlay[5].SetActive(false);
				if (this.GetHelperCard() == null && this.GetSelf().playerStatusDetails == MPGame.PlayerStatus.NotReady)
				{
					this.warning_PS[5].gameObject.SetActive(true);
					return;
				}
				this.warning_PS[5].gameObject.SetActive(false);
				return;
			}
			else
			{
				this.overlay[5].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Switches to the empty view first and saves from its callback. onSuccess runs only after the
	/// save reports back.
	/// </summary>
	public void SaveTeam(System.Action onSuccess)
	{
		ViewController.SwitchView(ViewIndex.EMPTY_VIEW, delegate
		{
			Game.SaveTeams(this._temporaryTeams, delegate
			{
				onSuccess.Invoke();
			});
		}, null);
	}

	/// <summary>
	/// For an occupied panel, it shows a copy of the player's icon with a kick button. The OK
	/// button toggles the seat lock, and on an unlocked occupied seat it kicks that player first.
	/// Locking calls OnLock and unlocking calls OnUnLock.
	/// </summary>
	public void ActionForTargetPlayer(MultiPlay_Lobby_PlayerInfoPanel tmp)
	{
		DialogBuilder dialogBuilder = new DialogBuilder();
		if (tmp.player != null)
		{
			UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(tmp.cardIconRoot_T.gameObject);
			gameObject.AddComponent<UnityEngine.BoxCollider>().size = new UnityEngine.Vector3(102f, 102f, 1f);
			dialogBuilder.AddSubView(gameObject);
			dialogBuilder.SetMessage(Locale.t("LABEL_608", new object[]
			{
				"@name",
				tmp.player.name
			}), 0f, 0f);
			dialogBuilder.AddButton(Locale.t("LABEL_610"), delegate
			{
				if (tmp.player != null)
				{
					MPLobbyLogic.GetInstance().KickPlayer(tmp.player.uidAsInt, null);
					return;
				}
				DialogBuilder dialogBuilder3 = new DialogBuilder();
				dialogBuilder3.SetMessage(Locale.t("LABEL_613"), 0f, 0f);
				dialogBuilder3.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			}, false, true, 500f, false, 0, false, false, string.Empty);
		}
		else
		{
			dialogBuilder.SetMessage(Locale.t("LABEL_609", new object[]
			{
				"@action",
				tmp.isLocked ? Locale.t("LABEL_612") : Locale.t("LABEL_611")
			}), 0f, 0f);
		}
		if (!tmp.isLocked)
		{
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
			{
				if (tmp.player != null)
				{
					MPLobbyLogic.GetInstance().KickPlayer(tmp.player.uidAsInt, null);
				}
				tmp.Lock(!tmp.isLocked, delegate
				{
					this.OnLock(tmp);
				}, new System.Action(this.OnUnLock));
			}, false, true, 500f, false, 0, false, false, string.Empty);
		}
		else
		{
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
			{
				tmp.Lock(!tmp.isLocked, delegate
				{
					this.OnLock(tmp);
				}, new System.Action(this.OnUnLock));
			}, false, true, 500f, false, 0, false, false, string.Empty);
		}
		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.Show(false, null, false, false, null);
	}

	/// <summary>
	/// Lists each skill's description, with special-event skills in yellow. The dialog scrolls once
	/// its content is taller than PopUpDialogScrollTriggerHeight.
	/// </summary>
	private void _ShowTeamSkills(List<TeamSkill> teamSkills)
	{
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("LABEL_448"), 0f, 0f);
		foreach (TeamSkill current in teamSkills)
		{
			UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(Boot_Prefab_Library.instance.DialogTextMesh, new UnityEngine.Vector3(0f, 0f, -10000f), UnityEngine.Quaternion.identity);
			TextContent component = gameObject.GetComponent<TextContent>();
			if (current.isSpecialEventSkill)
			{
				component.Text = Common.ColorText(current.description, UnityEngine.Color.yellow) + "\n\n";
			}
			else
			{
				component.Text = current.description + "\n\n";
			}
			dialogBuilder.AddLinearSubView_V(gameObject, null, false, false, false, null, true);
		}
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.linearSubViewScrollTriggerHeight = this.PopUpDialogScrollTriggerHeight;
		dialogBuilder.Show(false, null, false, false, null);
	}

	public float PopUpDialogScrollTriggerHeight = 400f;

	/// <summary>
	/// A locked seat lowers the room's maximum player count by one.
	/// </summary>
	private void OnLock(MultiPlay_Lobby_PlayerInfoPanel panel)
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return;
		}
		MPLobbyLogic.GetInstance().GetCurrentRoom().SetRoomMaxPlayerCount(MPLobbyLogic.GetInstance().GetCurrentRoom().maxPlayers - 1, true);
	}

	/// <summary>
	/// Unlocking raises the room's maximum player count by one.
	/// </summary>
	private void OnUnLock()
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return;
		}
		MPLobbyLogic.GetInstance().GetCurrentRoom().SetRoomMaxPlayerCount(MPLobbyLogic.GetInstance().GetCurrentRoom().maxPlayers + 1, true);
	}

	/// <summary>
	/// Sets up the chat for the local player, replays cached messages and builds the
	/// template-message list, which starts hidden.
	/// </summary>
	public void SetupChatRoom()
	{
		MPRoomPlayer player = this.GetSelf();
		this.chatRoom.Setup(player);
		this.reloadMessageCache();
		this.templateMessagesParent = new UnityEngine.GameObject().transform;
		this.templateMessagesParent.parent = this.templateMessageBtn.transform;
		this.templateMessagesParent.localPosition = new UnityEngine.Vector3(-10f, 40f, -2000f);
		// Reads TEMPLATE_MESSAGE_1, TEMPLATE_MESSAGE_2 and so on until the first missing key. Rows
		// sit 65 units apart, and on a missing key the backgrounds are sized to the rows found.
		// For example, keys 1 to 4 stop the loop at i = 5, giving a height of 20 + 65 * 4 = 280.
		// If all 19 keys exist, the loop ends without resizing.
		for (int i = 1; i < 20; i++)
		{
			string message = string.Empty;
			if (SimpleLocale.CheckKey("TEMPLATE_MESSAGE_" + i.ToString()))
			{
				message = Locale.t("TEMPLATE_MESSAGE_" + i.ToString());
			}
			else
			{
				this.bgs[0].transform.parent = this.templateMessagesParent;
				this.bgs[0].transform.localPosition = new UnityEngine.Vector3(-10f, -10f, 0f);
				tk2dSlicedSprite[] backgrounds = this.bgs;
				for (int j = 0; j < backgrounds.Length; j++)
				{
					tk2dSlicedSprite background = backgrounds[j];
					background.dimensions = new UnityEngine.Vector2(540f, 20f + 65f * (float)(i - 1));
				}
				break;
			}
			TemplateMessage_Prefab templateMessage_Prefab = ResourcesManager.PrefabLoader.Load<TemplateMessage_Prefab>(ResourcesManager.PrefabLoader.ID.TemplateMessage_Prefab);
			templateMessage_Prefab.message_TC.scaleInside = 490f;
			templateMessage_Prefab.Setup(message);
			templateMessage_Prefab.transform.parent = this.templateMessagesParent;
			templateMessage_Prefab.transform.localScale = new UnityEngine.Vector3(1.3f, 1.3f, 1.3f);
			templateMessage_Prefab.transform.localPosition = new UnityEngine.Vector3(0f, 3f + 65f * (float)(i - 1), 0f);
			// message is declared inside the loop, so each button's delegate sends its own row's
			// text and then closes the list.
			templateMessage_Prefab.gameObject.GetComponent<Button>().onTap = delegate
			{
				string message2 = message;
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.onTemplateMessageTapped(player.name, message2);
				this.DisableTemplateMessageList();
			};
		}
		this.DisableTemplateMessageList();
	}

	/// <summary>
	/// Creates three panels 175 units apart the first time, then fills them.
	/// </summary>
	public void SetupMiniPlayerInfos(List<MPRoomPlayer> players)
	{
		if (this.miniPlayerInfoPanels.Count == 0)
		{
			for (int i = 0; i < 3; i++)
			{
				MiniPlayerInfoPanel miniPlayerInfoPanel = ResourcesManager.PrefabLoader.Load<MiniPlayerInfoPanel>(ResourcesManager.PrefabLoader.ID.MiniPlayerInfoPanel, this.miniPlayerInfoRoot_T);
				miniPlayerInfoPanel.transform.parent = this.miniPlayerInfoRoot_T;
				miniPlayerInfoPanel.transform.localPosition = new UnityEngine.Vector3((float)i * 175f, 0f, 0f);
				this.miniPlayerInfoPanels.Add(miniPlayerInfoPanel);
			}
		}
		this.ReloadMiniPlayerInfos(players);
	}

	/// <summary>
	/// Needs the three panels from SetupMiniPlayerInfos. It fills up to three other players and
	/// hides unused panels, and shows the reminder only when no other player is listed.
	/// </summary>
	public void ReloadMiniPlayerInfos(List<MPRoomPlayer> players)
	{
		if (this.firstInRemind_TC.gameObject.activeSelf)
		{
			this.firstInRemind_TC.gameObject.SetActive(false);
		}
		if (players.Count <= 0)
		{
			this.firstInRemind_TC.gameObject.SetActive(true);
			this.firstInRemind_TC.Text = Locale.t("LABEL_1046");
		}
		for (int i = 0; i < 3; i++)
		{
			if (i < players.Count && players[i] != null)
			{
				this.miniPlayerInfoPanels[i].gameObject.SetActive(true);
				this.miniPlayerInfoPanels[i].Setup(players[i]);
			}
			else
			{
				this.miniPlayerInfoPanels[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The list and its blocking collider are toggled together, so the collider catches taps behind
	/// the list only while the list is shown.
	/// </summary>
	public void EnableTemplateMessageList()
	{
		this.templateMessagesParent.gameObject.SetActive(true);
		this.blockForTemplateMessage.enabled = true;
	}

	public void DisableTemplateMessageList()
	{
		this.templateMessagesParent.gameObject.SetActive(false);
		this.blockForTemplateMessage.enabled = false;
	}

	public void onTemplateMessageTapped(string sender, string message)
	{
		this.chatRoom.Send(message);
	}

	/// <summary>
	/// StartLobby passes the full room list including the local player. Names are joined with ", "
	/// and end with a space before the localized suffix, so ["A", "B"] gives "A, B " plus the
	/// suffix. A count of 1 or less means the local player is alone, which shows the reminder.
	/// </summary>
	public void addInRoomMessage(List<MPRoomPlayer> players)
	{
		this.chatRoom.AddMessage(string.Empty, Locale.t("LABEL_571", new object[]
		{
			"@name",
			Game.runtimeData.user.name
		}), MultiPlayChatSenderType.System);
		string message = string.Empty;
		if (players.Count > 0)
		{
			for (int i = 0; i < players.Count; i++)
			{
				message += players[i].name;
				if (i < players.Count - 1)
				{
					message += ", ";
				}
				else
				{
					message += " ";
				}
			}
			message += Locale.t("LABEL_586");
			this.chatRoom.AddMessage(string.Empty, message, MultiPlayChatSenderType.System);
		}
		if (players.Count <= 1)
		{
			this.firstInRemind_TC.gameObject.SetActive(true);
			this.firstInRemind_TC.Text = Locale.t("LABEL_572");
		}
	}

	/// <summary>
	/// Replays the messages held in the lobby data singleton, so the chat history survives leaving
	/// and re-entering this view.
	/// </summary>
	public void reloadMessageCache()
	{
		foreach (MessageData_Simple current in MultiPlay_Lobby_View_Data.GetInstance().cachedMessages)
		{
			this.chatRoom.AddMessageFromCache(current);
		}
	}

	public override float OnEnter()
	{
		return base.OnEnter();
	}

	public override void WillEnter()
	{
		MenuLayer.EnableMenuBackground();
		base.WillEnter();
	}

	/// <summary>
	/// Shows all pages once the enter transition ends, then redraws. A room lost during the
	/// transition brings up the disconnect dialog.
	/// </summary>
	public override void OnEnterDidFinish()
	{
		this.ActivatePanels(true);
		this.ReloadViewData(false);
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			MultiPlay_Lobby_Listener.ShowDisconnectDialog();
		}
		base.OnEnterDidFinish();
	}

	/// <summary>
	/// Passes the reconnect wait time to the next view and leaves the lobby data and the
	/// waiting-room view before switching to the coop normal menu.
	/// </summary>
	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		this.viewData.setParamInt("MULTIPLAY_WAIT_TIME", this.multiplayReconnectWaitTime);
		MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
		MPLobbyLogic.GetInstance().ExitWaitingRoomView();
		ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU, this.viewData);
		base.BackPressed();
	}

	/// <summary>
	/// Restores the back button and header taps that Ready_LockView may have disabled, and cancels
	/// any pending ranked retry prompt so it cannot appear over another view.
	/// </summary>
	public override bool ShouldExitScene()
	{
		this.ActivatePanels(false);
		OBDEZA.MNotificationController.Instance().UnregisterObserver(this, OBDEZA.MNotificationIndex.GET_SOCIAL_IM_PIC);
		MultiPlay_Lobby_View_Data.GetInstance().UnregisterViewListener(this);
		this.backBtn.enable = true;
		MenuLayerMultiPlayHeader.getInstance().enableIconTap(true);
		base.CancelInvoke("ShowRetryRankModeDialog");
		return base.ShouldExitScene();
	}

	/// <summary>
	/// Leaves the header in coop mode when the next view's index lies between 195001 and 195012,
	/// and turns coop mode off for any other view.
	/// </summary>
	public override float OnExit()
	{
		if ((int)ViewController.nextViewIndex < 195001 || (int)ViewController.nextViewIndex > 195012)
		{
			MenuLayer.GetHeader().SetCoorp(false);
		}
		return base.OnExit();
	}

	/// <summary>
	/// Saves the temporary teams only when they exist, saving is still allowed and they differ from
	/// the stored teams. The result of the save is ignored.
	/// </summary>
	public override void OnExitDidFinish()
	{
		if (this._temporaryTeams != null && this.shouldSaveTeam && !this.isSameTeam(this._temporaryTeams, TOS.Common.GetTeams()))
		{
			Game.SaveTeams(this._temporaryTeams, delegate
			{
			});
		}
		Game.runtimeData.storedUiTeamIndex = Game.runtimeData.uiTeamIndex;
		iTouch.onGlobalFingerMove -= new System.Action<UnityEngine.Vector2>(this._OnFingerMove);
		iTouch.onGlobalFingerUp -= new System.Action(this._OnFingerUp);
		InputListener.enabledback = true;
		base.OnExitDidFinish();
	}

	/// <summary>
	/// true activates every page. false hides every page except the current one, which stays as it
	/// is.
	/// </summary>
	private void ActivatePanels(bool isActive)
	{
		for (int i = 0; i < this.panelRoots.Length; i++)
		{
			if (isActive)
			{
				this.panelRoots[i].SetActive(isActive);
			}
			else if (i != this.currentPageIndex)
			{
				this.panelRoots[i].SetActive(isActive);
			}
		}
	}

	/// <summary>
	/// The master in a non-ranking room gets a start button that runs Ready, blocked while the room
	/// has fewer players than seats. A guest who is not ready gets a ready button, and a ready
	/// guest gets a cancel button. Both of those rebuild this button after tapping. It ends by
	/// refreshing the local player's confirm button.
	/// </summary>
	private void SetReadyButton(SingleButton button, bool isReady)
	{
		MPGame.GameMode gameMode = MPGame.GameMode.Normal;
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			gameMode = MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode;
		}
		if (this.GetSelf().isMasterClient && gameMode != MPGame.GameMode.Ranking)
		{
			this.footerInfoPanel.button.SetUp(Locale.t("MENU_21"));
			this.footerInfoPanel.button.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.Ready(null);
			};
			if (this.GetCurrentRoom().PlayerCount() < this.GetCurrentRoom().maxPlayers)
			{
				this._lightUpButton(false);
				this.Ready_LockView(false);
				button.IsBlocked = true;
			}
		}
		else if (!isReady)
		{
			this.footerInfoPanel.button.SetUp(Locale.t("LABEL_575"));
			this.footerInfoPanel.button.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.Ready(delegate
				{
					this.SetReadyButton(button, this.GetSelf().isReady);
				});
			};
			this._lightUpButton(false);
			this.Ready_LockView(false);
		}
		else
		{
			this.footerInfoPanel.button.SetUp(Locale.t("LABEL_CANCEL"));
			this.footerInfoPanel.button.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				MPLobbyLogic.GetInstance().SetLocalPlayerIsReady(false);
				this.SetReadyButton(button, this.GetSelf().isReady);
				this.DisableReminder();
			};
			this._lightUpButton(false);
			this.Ready_LockView(true);
		}
		this.UpdateStatusButton(this.GetSelf());
	}

	/// <summary>
	/// Runs its checks in a fixed order, and the first failure shows its own dialog and unblocks
	/// the footer button. A missing leader has a separate message for unseated players (index 0),
	/// and a missing helper has a separate message for the player in the last seat. When every
	/// check passes, the master in a non-ranking room launches the game. Everyone else marks
	/// themselves ready, broadcasts IsReady and then runs onReady.
	/// </summary>
	private void Ready(System.Action onReady = null)
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return;
		}
		if (!this._isStaminaAndInventoryReady())
		{
			return;
		}
		UnityEngine.Debug.Log("Ready 1");
		// Blocked during the checks so repeated taps cannot start a second ready or launch.
		this.footerInfoPanel.button.IsBlocked = true;
		string reason = string.Empty;
		if (this._isMissingLeader() && this.GetSelf().coopPlayerIndex == 0)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetMessage(Locale.t("LABEL_1078"), 0f, 0f);
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else if (this._isMissingHelper() && this.GetSelf().coopPlayerIndex == this.GetCurrentRoom().maxPlayers)
		{
			DialogBuilder dialogBuilder2 = new DialogBuilder();
			dialogBuilder2.SetMessage(Locale.t("LABEL_565"), 0f, 0f);
			dialogBuilder2.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder2.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else if (this._isMissingLeader())
		{
			DialogBuilder dialogBuilder3 = new DialogBuilder();
			dialogBuilder3.SetMessage(Locale.t("LABEL_1079"), 0f, 0f);
			dialogBuilder3.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder3.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else if (this._isMissingHelper())
		{
			DialogBuilder dialogBuilder4 = new DialogBuilder();
			dialogBuilder4.SetMessage(Locale.t("LABEL_1080"), 0f, 0f);
			dialogBuilder4.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder4.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else if (!this.isAllCoopTeamSubmitted())
		{
			DialogBuilder dialogBuilder5 = new DialogBuilder();
			dialogBuilder5.SetTitle(Locale.t("DIALOG_450"), 0f, 0f);
			dialogBuilder5.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder5.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else if (this._floor != null && !this._floor.ValidateTeam(this._currentTeam, this.GetHelperCard(), out reason))
		{
			DialogBuilder dialogBuilder6 = new DialogBuilder();
			dialogBuilder6.SetMessage(reason, 0f, 0f);
			dialogBuilder6.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder6.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else if (this._isTeamOverCost())
		{
			DialogBuilder dialogBuilder7 = new DialogBuilder();
			dialogBuilder7.SetTitle(Locale.t("DIALOG_67"), 0f, 0f);
			dialogBuilder7.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder7.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else if (this.isInsufficientStamina())
		{
			DialogBuilder dialogBuilder8 = new DialogBuilder();
			dialogBuilder8.SetTitle(Locale.t("DIALOG_74"), 0f, 0f);
			dialogBuilder8.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder8.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else if (!this.isAllCoopTeamSubmitted() && !this.GetCurrentRoom().IsMaster())
		{
			DialogBuilder dialogBuilder9 = new DialogBuilder();
			dialogBuilder9.SetTitle(Locale.t("DIALOG_450"), 0f, 0f);
			dialogBuilder9.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder9.Show(false, null, false, false, null);
			this.footerInfoPanel.button.IsBlocked = false;
		}
		else
		{
			UnityEngine.Debug.Log("Ready 2");
			UnityEngine.Debug.Log("Ready 7");
			MPGame.GameMode gameMode = MPGame.GameMode.Normal;
			if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
			{
				gameMode = MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode;
			}
			// In ranking mode a waiting dialog with a 30-second retry timer is shown and the view
			// is locked before marking ready.
			if (gameMode == MPGame.GameMode.Ranking)
			{
				this.ShowWaitingDialog();
				this.Ready_LockView(true);
				UnityEngine.Debug.Log("Ready 8");
			}
			if (MPLobbyLogic.GetInstance().GetCurrentRoom().IsMaster() && gameMode != MPGame.GameMode.Ranking)
			{
				UnityEngine.Debug.Log("Ready 9");
				this._lightUpButton(true);
				this.Ready_LockView(true);
				this.DebugMPInfo(2);
				MPLobbyLogic.GetInstance().LaunchGame();
			}
			else
			{
				UnityEngine.Debug.Log("Ready 10");
				MPLobbyLogic.GetInstance().SetLocalPlayerIsReady(true);
				this.GetSelf().playerStatusDetails = MPGame.PlayerStatus.IsReady;
				MPLobbyLogic.GetInstance().SendLobby_PlayerStatusChanged(MPGame.PlayerStatus.IsReady);
				this.footerInfoPanel.button.IsBlocked = false;
				if (onReady != null)
				{
					onReady.Invoke();
				}
			}
		}
	}

	private void DebugMPInfo(int code)
	{
		MPWaitingRoom currentRoom = MPLobbyLogic.GetInstance().GetCurrentRoom();
		for (int i = 0; i < currentRoom.GetPlayerList().Count; i++)
		{
			MPRoomPlayer mPRoomPlayer = currentRoom.GetPlayerList()[i];
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				code,
				". CurrentRoom - Player Info.. Pid:",
				mPRoomPlayer.pid,
				"| Name:",
				mPRoomPlayer.name,
				"| Ready:",
				mPRoomPlayer.isReady,
				"| UID:",
				mPRoomPlayer.uid
			}));
		}
	}

	/// <summary>
	/// Returns false on the first problem found. A full monster inventory or full rune inventories
	/// show a dialog when Game.CheckUserOutOfDiamond(1) is true, and otherwise start the inventory
	/// flow that returns to this view. After that, the stamina cost for the game mode is checked
	/// against the maximum and then the current multiplay stamina.
	/// </summary>
	private bool _isStaminaAndInventoryReady()
	{
		if (Game.runtimeData.user.inventory.isFull)
		{
			if (Game.CheckUserOutOfDiamond(1))
			{
				DialogBuilder dialogBuilder = new DialogBuilder();
				dialogBuilder.SetMessage(Locale.t("DIALOG_70"), 0f, 0f);
				dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
				dialogBuilder.Show(false, null, false, false, null);
			}
			else
			{
				// The inventory flow leaves this view, so the team save on exit is skipped.
				this.shouldSaveTeam = false;
				new InventoryRequire(delegate
				{
					ViewController.SwitchView(this.viewIdentifier, null, this.viewData);
				});
			}
			return false;
		}
		if (Game.runtimeData.user.runesInventory.isFull || Game.runtimeData.user.runesEssenceInventory.isFull)
		{
			if (Game.CheckUserOutOfDiamond(1))
			{
				DialogBuilder dialogBuilder2 = new DialogBuilder();
				dialogBuilder2.SetMessage(Locale.t("DIALOG_431"), 0f, 0f);
				dialogBuilder2.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
				dialogBuilder2.Show(false, null, false, false, null);
			}
			else
			{
				new InventoryRequire(delegate
				{
					ViewController.SwitchView(this.viewIdentifier, null, this.viewData);
				});
			}
			return false;
		}
		int staminaCost = (MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == MPGame.GameMode.Ranking) ? Game.runtimeData.multiplayData.rankModeStamina : Game.runtimeData.multiplayData.casualModeStamina;
		if (Game.runtimeData.user.maxMultiplayStamina < staminaCost)
		{
			PresetDialog.Create.User_Not_Enough_Max_Multiplay_Stamina(null);
			return false;
		}
		if (Game.runtimeData.user.currentMultiplayStamina < staminaCost)
		{
			if (Game.CheckUserOutOfDiamond(1))
			{
				PresetDialog.Create.User_Not_Enough_Max_Multiplay_Stamina(null);
			}
			else
			{
				// The stamina flow also leaves this view. Recovery or closing the dialog both
				// switch back to this lobby.
				this.shouldSaveTeam = false;
				ViewController.SwitchView(delegate
				{
					PresetDialog.Create.User_Not_Enough_Multiplay_Stamina(this.viewIdentifier, delegate
					{
						CutsceneAnimationController.Create.MultiPlayStaminaRecovery(false, delegate
						{
							ViewController.SwitchView(this.viewIdentifier, null, this.viewData);
						}, false);
						ViewController.waiting = false;
					}, delegate
					{
						ViewController.SwitchView(this.viewIdentifier, null, this.viewData);
					});
				});
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Decides whether the footer button glows. With focusStop, or whenever the button is already
	/// blocked, the glow stops. The master in a non-ranking room glows only when every player is
	/// ready, the room has at least the minimum number of players and the team passes every check.
	/// Anyone else glows while the team passes and they are not yet ready.
	/// </summary>
	private void _lightUpButton(bool focusStop = false)
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return;
		}
		MPWaitingRoom currentRoom = MPLobbyLogic.GetInstance().GetCurrentRoom();
		if (focusStop && this.footerInfoPanel != null)
		{
			this.footerInfoPanel.button.IsBlocked = true;
		}
		if (this.footerInfoPanel.button.IsBlocked)
		{
			this.footerInfoPanel.button.StopWarningGrow();
			return;
		}
		MPGame.GameMode gameMode = MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode;
		if (currentRoom.IsMaster() && gameMode != MPGame.GameMode.Ranking)
		{
			bool allReady = true;
			IList<MPRoomPlayer> playerList = currentRoom.GetPlayerList();
			foreach (MPRoomPlayer current in playerList)
			{
				if (!current.isReady)
				{
					allReady = false;
					break;
				}
			}
			if (playerList.Count < MPGameLogic.GetInstance().MinPlayerRequired(currentRoom.gameMode))
			{
				allReady = false;
			}
			if (this.footerInfoPanel != null)
			{
				if (allReady)
				{
					string reason = string.Empty;
					if (this._isMissingLeader() || this._isMissingHelper() || (this._floor != null && !this._floor.ValidateTeam(this._currentTeam, this.GetHelperCard(), out reason)) || this._isTeamOverCost() || this.isInsufficientStamina())
					{
						this.footerInfoPanel.button.isLighten = false;
						this.footerInfoPanel.button.StopWarningGrow();
					}
					else
					{
						this.footerInfoPanel.button.isLighten = true;
						this.footerInfoPanel.button.PlayWarningGrow();
					}
				}
				else
				{
					this.footerInfoPanel.button.isLighten = false;
					this.footerInfoPanel.button.StopWarningGrow();
				}
			}
		}
		else if (this.footerInfoPanel != null)
		{
			string reason = string.Empty;
			if (this._isMissingLeader() || this._isMissingHelper() || (this._floor != null && !this._floor.ValidateTeam(this._currentTeam, this.GetHelperCard(), out reason)) || this._isTeamOverCost() || this.isInsufficientStamina() || this.GetSelf().isReady)
			{
				this.footerInfoPanel.button.isLighten = false;
				this.footerInfoPanel.button.StopWarningGrow();
			}
			else
			{
				this.footerInfoPanel.button.isLighten = true;
				this.footerInfoPanel.button.PlayWarningGrow();
			}
		}
	}

	/// <summary>
	/// Only the shared team's leader slot is checked, so this is true whoever owns that slot.
	/// </summary>
	private bool _isMissingLeader()
	{
		return this._currentTeam.leaderCard == null;
	}

	private bool _isMissingHelper()
	{
		return this.GetHelperCard() == null;
	}

	/// <summary>
	/// Applies only in the team modes where the local player edits the team. For example, a seat
	/// share of 16 and an owned cost of 18 counts as over cost.
	/// </summary>
	private bool _isTeamOverCost()
	{
		return (this.GetTeamMode() == MPGame.TeamMode.SelfTeam || (this.GetTeamMode() == MPGame.TeamMode.HostTeam && this.GetSelf().isMasterClient) || this.GetTeamMode() == MPGame.TeamMode.CoopSplit) && this._currentTeamCost > this._teamSize;
	}

	/// <summary>
	/// Splits the floor's stamina across the players and rounds up. A cost of 25 becomes 13 for two
	/// players and 9 for three, and other modes pay the full cost.
	/// </summary>
	private bool isInsufficientStamina()
	{
		int stamina = Game.runtimeData.currentFloor.stamina;
		if (MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == MPGame.GameMode.Coop2Players)
		{
			stamina = (int)System.Math.Ceiling((double)stamina / 2.0);
		}
		else if (MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == MPGame.GameMode.Coop3Players)
		{
			stamina = (int)System.Math.Ceiling((double)stamina / 3.0);
		}
		return Game.runtimeData.user.currentStamina < stamina;
	}

	/// <summary>
	/// Needs a full room with no player still NotReady. Both CoopTeamSubmitted and IsReady count as
	/// submitted.
	/// </summary>
	private bool isAllCoopTeamSubmitted()
	{
		if (this.GetPlayerList().Count < this.GetCurrentRoom().maxPlayers)
		{
			return false;
		}
		foreach (MPRoomPlayer current in this.GetPlayerList())
		{
			if (current.playerStatusDetails == MPGame.PlayerStatus.NotReady)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True as soon as any other player is not ready. It is false when the local player is alone.
	/// </summary>
	private bool _AreNotReady()
	{
		List<MPRoomPlayer> playerList_WithoutSelf = this.GetPlayerList_WithoutSelf();
		using (List<MPRoomPlayer>.Enumerator enumerator = playerList_WithoutSelf.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (!enumerator.Current.isReady)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Each frame eases the scroller toward the current page's x position. Pressing F1 logs the
	/// temporary teams.
	/// </summary>
	private void Update()
	{
		if (this.scroll != null)
		{
			this.scroll.OnUpdate((float)this.currentPageIndex * this.PANEL_WIDTH * -1f, false);
		}
		if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.F1))
		{
			CoopPlay_Lobby_View.PrintTeam(this._temporaryTeams);
		}
	}

	/// <summary>
	/// A last move longer than QUICK_MOVE_LIMIT steps one page. A positive x, meaning a drag to the
	/// right, goes back a page, and the result is clamped to the valid pages.
	/// </summary>
	public void OnScroll()
	{
		int pageIndex = this.currentPageIndex;
		if (UnityEngine.Mathf.Abs(this.scroll.deltaPosition_FG_Move.x) > this.QUICK_MOVE_LIMIT)
		{
			if (this.scroll.deltaPosition_FG_Move.x > 0f)
			{
				pageIndex = (this.currentPageIndex -= 1);
			}
			else
			{
				pageIndex = (this.currentPageIndex += 1);
			}
		}
		pageIndex = UnityEngine.Mathf.Clamp(pageIndex, 0, this.MAX_PANEL_INDEX);
		if (this.currentPageIndex != pageIndex)
		{
			this.SetArrow(pageIndex);
		}
		this.currentPageIndex = UnityEngine.Mathf.Clamp(pageIndex, 0, this.MAX_PANEL_INDEX);
	}

	private void _OnFingerDown(UnityEngine.Vector2 fingerPos)
	{
		this.scroll.OnFingerDown(SF.getRelativeVector(fingerPos, null, false));
	}

	private void _OnFingerMove(UnityEngine.Vector2 fingerPos)
	{
		this.scroll.OnFingerMove(SF.getRelativeVector(fingerPos, null, false));
	}

	/// <summary>
	/// Tries a fast last move first, then a long whole drag. For example, a drag of -300 whose last
	/// move was -10 passes only the 250 check and moves to the next page. The clamped index becomes
	/// the target that Update eases toward, and the finger positions are reset for the next drag.
	/// </summary>
	private void _OnFingerUp()
	{
		this.scroll.OnFingerUp();
		int pageIndex = this.currentPageIndex;
		if (UnityEngine.Mathf.Abs(this.scroll.deltaPosition_FG_Move.x) > this.QUICK_MOVE_LIMIT)
		{
			if (this.scroll.deltaPosition_FG_Move.x > 0f)
			{
				pageIndex--;
			}
			else
			{
				pageIndex++;
			}
		}
		else if (UnityEngine.Mathf.Abs(this.scroll.deltaPosition_FG_UP.x) > this.MOVE_LIMIT)
		{
			if (this.scroll.deltaPosition_FG_UP.x > 0f)
			{
				pageIndex--;
			}
			else
			{
				pageIndex++;
			}
		}
		pageIndex = UnityEngine.Mathf.Clamp(pageIndex, 0, this.MAX_PANEL_INDEX);
		if (this.currentPageIndex != pageIndex)
		{
			this.SetArrow(pageIndex);
		}
		this.currentPageIndex = pageIndex;
		this.scroll.ResetFingerPostion();
	}

	/// <summary>
	/// Clamps the target page and updates the arrows. It then either tweens the scroll root there
	/// over 0.25 seconds or, with forceMove, sets the position at once.
	/// </summary>
	public void toPanel(int x, bool forceMove = false)
	{
		this.currentPageIndex = UnityEngine.Mathf.Clamp(x, 0, this.MAX_PANEL_INDEX);
		this.SetArrow(this.currentPageIndex);
		if (!forceMove)
		{
			iTween.MoveTo(this.scrollRoot_T.gameObject, iTween.Hash(new object[]
			{
				"x",
				(float)this.currentPageIndex * this.PANEL_WIDTH * -1f,
				"time",
				0.25f,
				"islocal",
				true
			}));
			return;
		}
		this.scrollRoot_T.transform.localPosition = new UnityEngine.Vector3((float)this.currentPageIndex * this.PANEL_WIDTH * -1f, this.scrollRoot_T.transform.localPosition.y, this.scrollRoot_T.transform.localPosition.z);
	}

	/// <summary>
	/// Flashes both arrows without deciding which ones apply. The overload taking a page index does
	/// that.
	/// </summary>
	public void SetArrow()
	{
		this.L_arrow.Flash();
		this.R_arrow.Flash();
	}

	/// <summary>
	/// Ranking mode hides both arrows. Otherwise the left arrow is hidden on page 0 and the right
	/// arrow on the last page, so with two pages exactly one arrow shows.
	/// </summary>
	public void SetArrow(int curPageIndex)
	{
		if (this.CurrentGameMode() == MPGame.GameMode.Ranking)
		{
			this.L_arrow.Hide();
			this.R_arrow.Hide();
			return;
		}
		if (curPageIndex == 0)
		{
			this.L_arrow.Hide();
			if (curPageIndex < this.MAX_PANEL_INDEX)
			{
				this.R_arrow.Show();
			}
		}
		else if (curPageIndex >= this.MAX_PANEL_INDEX)
		{
			if (curPageIndex > 0)
			{
				this.L_arrow.Show();
			}
			this.R_arrow.Hide();
		}
		else
		{
			this.L_arrow.Show();
			this.R_arrow.Show();
		}
	}

	public string ReLoadWaitingDialogSring()
	{
		string message = Locale.t("LABEL_661");
		List<MPRoomPlayer> playerList_WithoutSelf = this.GetPlayerList_WithoutSelf();
		int readyCount = 0;
		foreach (MPRoomPlayer current in playerList_WithoutSelf)
		{
			if (current.isReady)
			{
				readyCount++;
			}
		}
		for (int i = 0; i < MPGameLogic.GetInstance().MinPlayerRequired(MPGame.GameMode.Ranking) - 1; i++)
		{
			if (readyCount > 0)
			{
				message = message.Replace("@status" + (i + 1), Locale.t("LABEL_661_1"));
				readyCount--;
			}
			else
			{
				message = message.Replace("@status" + (i + 1), Locale.t("LABEL_661_2"));
			}
		}
		return message;
	}

	/// <summary>
	/// Updates the text only while the waiting dialog is still the popup on screen.
	/// </summary>
	public void ReLoadWaitingDialog()
	{
		if (this.waitingDialog != null && MPLobbyLogic.GetInstance().GetCurrentRoom() != null && PopUpDialog.instance == this.waitingDialog)
		{
			PopUpDialog.instance.message_TC.Text = this.ReLoadWaitingDialogSring();
			PopUpDialog.instance.message_TC.Commit();
		}
	}

	/// <summary>
	/// Falls back to SelfTeam when there is no room, which lets everyone edit.
	/// </summary>
	public MPGame.TeamMode GetTeamMode()
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() == null)
		{
			return MPGame.TeamMode.SelfTeam;
		}
		return MPLobbyLogic.GetInstance().GetCurrentRoom().teamMode;
	}

	/// <summary>
	/// Empties every slot owned by the local player and leaves other players' slots alone.
	/// </summary>
	private void ClearSelfTeam(ref Team selfTeam)
	{
		for (int i = 0; i < selfTeam.cards.Count; i++)
		{
			if (this.GetSelf().coopPlayerIndex == this._playerMonsterIndex[i])
			{
				selfTeam.cards[i] = null;
			}
		}
	}

	/// <summary>
	/// Sends the whole current team, plus the helper when one is set. The other players take only
	/// the sender's slots from it in UpdateTeam(player).
	/// </summary>
	private void SendTeam()
	{
		if (this._helper != null)
		{
			this.GetCurrentRoom().SetRoomSelfCoopTeam(this._currentTeam.ToByteArray(), this._helper.ToByteArray(), true);
		}
		else
		{
			this.GetCurrentRoom().SetRoomSelfCoopTeam(this._currentTeam.ToByteArray(), null, true);
		}
	}

	/// <summary>
	/// Copies every slot owned by another player from the room's coop team, and the room's helper
	/// when the local player does not own slot 5. Slots the local player owns keep their local
	/// edits. The panels are redrawn afterwards.
	/// </summary>
	private void UpdateTeam()
	{
		for (int i = 0; i < this.GetCurrentRoom().coopTeam.cards.Count; i++)
		{
			if (this.GetSelf().coopPlayerIndex != this._playerMonsterIndex[i])
			{
				this._currentTeam.cards[i] = this.GetCurrentRoom().coopTeam.cards[i];
			}
		}
		if (this.GetSelf().coopPlayerIndex != this._playerMonsterIndex[5])
		{
			this._helper = this.GetCurrentRoom().coopHelper;
		}
		this.OnHelperChanged(this._helper);
		this.OnTeamChanged(this._currentTeam);
	}

	/// <summary>
	/// Copies only the given player's slots, and the helper when that player owns slot 5, from the
	/// room's coop team.
	/// </summary>
	private void UpdateTeam(MPRoomPlayer player)
	{
		for (int i = 0; i < this.GetCurrentRoom().coopTeam.cards.Count; i++)
		{
			if (player.coopPlayerIndex == this._playerMonsterIndex[i])
			{
				this._currentTeam.cards[i] = this.GetCurrentRoom().coopTeam.cards[i];
			}
		}
		if (player.coopPlayerIndex == this._playerMonsterIndex[5])
		{
			this._helper = this.GetCurrentRoom().coopHelper;
		}
		this.OnHelperChanged(this._helper);
		this.OnTeamChanged(this._currentTeam);
	}

	/// <summary>
	/// Empties the leaving player's slots and drops the helper if that player owned it, then
	/// redraws.
	/// </summary>
	private void RemoveTeam(MPRoomPlayer player)
	{
		for (int i = 0; i < this.GetCurrentRoom().coopTeam.cards.Count; i++)
		{
			if (player.coopPlayerIndex == this._playerMonsterIndex[i])
			{
				this._currentTeam.cards[i] = null;
			}
		}
		if (player.coopPlayerIndex == this._playerMonsterIndex[5])
		{
			this._helper = null;
		}
		this.OnHelperChanged(this._helper);
		this.OnTeamChanged(this._currentTeam);
	}

	/// <summary>
	/// Only a player who is IsReady is affected. The ready flag is cleared locally, the ready
	/// button is rebuilt and a dialog tells the player.
	/// </summary>
	private void CancelReady()
	{
		if (this.GetSelf().playerStatusDetails == MPGame.PlayerStatus.IsReady)
		{
			this.GetSelf().isReady = false;
			this.SetReadyButton(this.footerInfoPanel.button, this.GetSelf().isReady);
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetTitle(Locale.t("DIALOG_451"), 0f, 0f);
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder.Show(false, null, false, false, null);
		}
	}

	/// <summary>
	/// Any change to the player list redraws the whole view.
	/// </summary>
	public void OnPlayerListUpdated(MPWaitingRoom room)
	{
		this.ReloadViewData(false);
	}

	public void OnChatMessageReceived(int fromUid, string fromName, string message)
	{
		if (this.chatRoom != null)
		{
			this.chatRoom.AddMessage();
		}
	}

	/// <summary>
	/// Bit 1 is treated as a status change. A submitted team merges that player's slots, and any
	/// status other than IsReady while the room is not fully submitted cancels the local ready
	/// state. The buttons, glow and waiting text are refreshed, and the method returns without
	/// checking bit 4, which otherwise reloads the view.
	/// </summary>
	public void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "")
	{
		MPDebugger.Log("[CoopPlay Lobby] OnPlayerPropertyUpdated actorid: " + player.actorId + ", changedProperties: " + changedProperties);
		this.ReloadViewPlayerInfos();
		if ((changedProperties & 1) > 0)
		{
			if (player.playerStatusDetails == MPGame.PlayerStatus.NotReady)
			{
				if (this.chatRoom != null)
				{
					this.chatRoom.AddMessage();
				}
			}
			else if (player.playerStatusDetails == MPGame.PlayerStatus.IsReady)
			{
				if (this.chatRoom != null)
				{
					this.chatRoom.AddMessage();
				}
			}
			else if (player.playerStatusDetails == MPGame.PlayerStatus.CoopTeamSubmitted && this.chatRoom != null)
			{
				this.chatRoom.AddMessage();
			}
			if (player.playerStatusDetails == MPGame.PlayerStatus.CoopTeamSubmitted)
			{
				this.UpdateTeam(player);
			}
			if (player.playerStatusDetails != MPGame.PlayerStatus.IsReady && !this.isAllCoopTeamSubmitted())
			{
				this.CancelReady();
			}
			if (this.GetSelf().coopPlayerIndex > 0)
			{
				this.SetupStatusButton();
			}
			this._lightUpButton(false);
			this.ReLoadWaitingDialog();
			return;
		}
		if ((changedProperties & 4) > 0)
		{
			this.ReloadViewData(false);
		}
	}

	public void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady)
	{
	}

	public void OnJoinedWaitingRoom(MPWaitingRoom room)
	{
	}

	/// <summary>
	/// Refreshes the new player's confirm button. Their slots arrive only when they submit.
	/// </summary>
	public void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player)
	{
		if (this.chatRoom != null)
		{
			this.chatRoom.AddMessage();
		}
		this.UpdateStatusButton(player);
	}

	public void OnCoopTeamUpdate(MPWaitingRoom room, MPRoomPlayer player)
	{
	}

	/// <summary>
	/// Removes the leaving player's cards, redraws, and cancels the local ready state, since the
	/// team is no longer complete.
	/// </summary>
	public void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player)
	{
		if (this.chatRoom != null)
		{
			this.chatRoom.AddMessage();
		}
		this.RemoveTeam(player);
		this.ReloadViewData(false);
		this.CancelReady();
	}

	public void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player)
	{
		UnityEngine.Debug.Log(" coop player reconnected entered ");
	}

	public void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player)
	{
		UnityEngine.Debug.Log(" coop player inactive entered ");
	}

	public void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message)
	{
	}

	/// <summary>
	/// When the local player becomes master in HostTeam mode, the team is redrawn and the room's
	/// main-player helper is copied into the lobby data. A new master is always unlocked.
	/// </summary>
	public void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master)
	{
		if (this.GetTeamMode() == MPGame.TeamMode.HostTeam && this.GetSelf().isMasterClient)
		{
			this.OnTeamChanged(this._currentTeam);
			MultiPlay_Lobby_View_Data.GetInstance().helper = room.mainPlayer.helper;
		}
		this.ReloadViewData(true);
		if (this.GetSelf().isMasterClient)
		{
			this.Ready_LockView(false);
		}
		if (this.chatRoom != null)
		{
			this.chatRoom.AddMessage();
		}
	}

	public void OnLocalPlayerDisconnected(MPWaitingRoom room)
	{
	}

	public void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player)
	{
	}

	/// <summary>
	/// Bit 4 reloads the floor and animates the footer icon. Bit 2 redraws the team in SelfTeam and
	/// CoopSplit modes. Bit 512 reseats everyone from the room's slot array. Bits 2, 4 and 64 each
	/// add a chat message.
	/// </summary>
	public void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties)
	{
		if ((changedProperties & 4) > 0)
		{
			this._floor = this.LoadFloor();
			if (this.footerInfoPanel != null)
			{
				this.footerInfoPanel.CardIconPlayAnimation();
			}
		}
		if ((changedProperties & 2) > 0)
		{
			if (room.masterPlayer != null && (this.GetTeamMode() == MPGame.TeamMode.SelfTeam || this.GetTeamMode() == MPGame.TeamMode.CoopSplit))
			{
				this.OnTeamChanged(this._currentTeam);
			}
			if (this.chatRoom != null)
			{
				this.chatRoom.AddMessage();
			}
		}
		if ((changedProperties & 64) > 0 && this.chatRoom != null)
		{
			this.chatRoom.AddMessage();
		}
		if ((changedProperties & 4) > 0 && this.chatRoom != null)
		{
			this.chatRoom.AddMessage();
		}
		if ((changedProperties & 512) > 0)
		{
			this.SetupCoopPlayerIndex();
		}
	}

	public void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player)
	{
	}

	public void OnAllPlayersStatusReceived(MPWaitingRoom room)
	{
	}

	/// <summary>
	/// Blocks the footer button and stops its glow so no second ready or launch can start, and
	/// closes the chat keyboard.
	/// </summary>
	public void OnStartGameplayReceived(MPWaitingRoom room)
	{
		if (this.footerInfoPanel != null)
		{
			this._lightUpButton(true);
		}
		if (this.chatRoom != null)
		{
			this.chatRoom.CloseKeyboard();
		}
	}

	public void OnLaunchGame(MPWaitingRoom room)
	{
		if (this.footerInfoPanel != null)
		{
			this._lightUpButton(true);
		}
		if (this.chatRoom != null)
		{
			this.chatRoom.CloseKeyboard();
		}
	}

	/// <summary>
	/// Unblocks the footer button and recomputes the glow. The master is always unlocked, and a
	/// guest's lock follows their ready state.
	/// </summary>
	public void OnLaunchGameFailed(MPGame.FailReason reason, object errorMessage)
	{
		if (this.footerInfoPanel != null)
		{
			this.footerInfoPanel.button.IsBlocked = false;
		}
		this._lightUpButton(false);
		this.Ready_LockView(this.GetSelf().isMasterClient ? false : this.GetSelf().isReady);
	}

	/// <summary>
	/// Redraws the title button and the team, data and skill panels from the stored team and
	/// helper.
	/// </summary>
	public void OnTeamChanged(Team team)
	{
		this.UpdateTitleRightButton();
		this.fullTeamPanel.Setup(this._currentTeam, this.GetHelperCard(), new System.Action<int, Card>(this.OnTeamTap));
		this.dataPanel.Setup(Game.runtimeData.user, this._currentTeam, this.GetHelperCard(), string.Empty, null, false, true);
		this.skillsPanel.Setup(this._currentTeam.leaderCard, this.GetHelperCard());
	}

	public void OnHelperChanged(Helper helper)
	{
		this.UpdateTitleRightButton();
		this.fullTeamPanel.Setup(this._currentTeam, this.GetHelperCard(), new System.Action<int, Card>(this.OnTeamTap));
		this.dataPanel.Setup(Game.runtimeData.user, this._currentTeam, this.GetHelperCard(), string.Empty, null, false, true);
		this.skillsPanel.Setup(this._currentTeam.leaderCard, this.GetHelperCard());
	}

	/// <summary>
	/// Logs the first five card ids of each team on one line per team, with 0 for an empty slot.
	/// </summary>
	public static void PrintTeam(List<Team> teams)
	{
		string text = string.Empty;
		foreach (Team current in teams)
		{
			for (int i = 0; i < 5; i++)
			{
				if (current.cards[i] == null)
				{
					text = text + 0 + " | ";
				}
				else
				{
					text = text + current.cards[i].cardId + " | ";
				}
			}
			text += "\n";
		}
		UnityEngine.Debug.Log(text);
	}

	public static void PrintTeam(Team team, string prefix = "")
	{
		UnityEngine.Debug.Log(prefix + team.ToString());
	}

	/// <summary>
	/// Compares the first five slots of each team position by cardId. An empty slot matches only
	/// another empty slot, so [A, null] against [A, B] differs. Lists of different lengths always
	/// differ.
	/// </summary>
	public bool isSameTeam(List<Team> team1, List<Team> team2)
	{
		if (team1.Count != team2.Count)
		{
			return false;
		}
		for (int i = 0; i < team1.Count; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				if (team1[i].cards[j] != null && team2[i].cards[j] != null)
				{
					if (team1[i].cards[j].cardId != team2[i].cards[j].cardId)
					{
						return false;
					}
				}
				else if ((team1[i].cards[j] == null && team2[i].cards[j] != null) || (team1[i].cards[j] != null && team2[i].cards[j] == null))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Locking blocks the title button, back button, team edits, long taps and header icon taps,
	/// closes the chat UI and turns off push chat. Unlocking reverses each of these.
	/// </summary>
	public void Ready_LockView(bool isLock)
	{
		if (base.titleBar.haveButton)
		{
			base.titleBar.button.SetBlocked(isLock);
		}
		this.backBtn.enable = !isLock;
		this.fullTeamPanel.Lock(isLock);
		this.fullTeamPanel.LockLongTap(isLock);
		MenuLayerMultiPlayHeader.getInstance().enableIconTap(!isLock);
		this.skillsPanel.LockLongTap(isLock);
		if (isLock)
		{
			ChatUIController.Kill();
			ChatBubbleController.DeactivateUnable(false);
			PushChat.setEnable(false);
		}
		else
		{
			PushChat.setEnable(true);
			ChatBubbleController.ActivateEnable(true);
		}
		InputListener.enabledback = !isLock;
	}

	public void SetTeam_Helper_Data()
	{
	}

	public void ClearData()
	{
		MultiPlay_Lobby_View_Data.GetInstance().Clear();
	}

	/// <summary>
	/// Registers the user's profile picture URL with the social manager when it has no picture for
	/// this uid and the URL is not empty, then starts the picture download.
	/// </summary>
	public void GetUserIMPic()
	{
		this.imPicDownloadAction.Clear();
		if (!SocialPlatformManager.GetInstance().IsUserContainIMPic(Game.runtimeData.user.uid))
		{
			if (!string.IsNullOrEmpty(Game.runtimeData.user.playerProfilePic))
			{
				SocialPlatformManager.UserInfo userInfo = new SocialPlatformManager.UserInfo();
				userInfo.UID = Game.runtimeData.user.uid;
				userInfo.userImPicUrl = Game.runtimeData.user.playerProfilePic;
				SocialPlatformManager.GetInstance().socialUserInfo.Add(userInfo);
			}
			else
			{
				Watchdog.Log("Current user profile pic urls is empty!!");
			}
		}
		if (this.imPicDownloadAction.Count > 0)
		{
			foreach (System.Action current in this.imPicDownloadAction)
			{
				Game.RunAction(current);
			}
		}
		SocialPlatformManager.GetInstance().StartGetUserImPic();
	}

	public MPGame.GameMode CurrentGameMode()
	{
		MPGame.GameMode result = MPGame.GameMode.Normal;
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			result = MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode;
		}
		return result;
	}

	/// <summary>
	/// Only one retry timer exists at a time, because any pending one is cancelled before the
	/// 30-second timer starts.
	/// </summary>
	public void ShowWaitingDialog()
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetTitle(Locale.t("LABEL_660"), 0f, 0f);
			dialogBuilder.SetMessage(this.ReLoadWaitingDialogSring(), 0f, 0f);
			dialogBuilder.AddLoadingImage();
			this.waitingDialog = dialogBuilder.Show(false, null, false, false, null);
		}
		base.CancelInvoke("ShowRetryRankModeDialog");
		float time = 30f;
		base.Invoke("ShowRetryRankModeDialog", time);
	}

	/// <summary>
	/// Does nothing if the waiting dialog is no longer the popup on screen. Cancel leaves the lobby
	/// as Back does, and OK shows the waiting dialog again with a new timer.
	/// </summary>
	public void ShowRetryRankModeDialog()
	{
		if (PopUpDialog.instance != this.waitingDialog)
		{
			return;
		}
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("LABEL_646"), 0f, 0f);
		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), delegate
		{
			this.BackPressed();
		}, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
		{
			this.ShowWaitingDialog();
		}, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.Show(false, null, false, false, null);
	}

	/// <summary>
	/// For this notification the sender is the uid whose picture finished downloading.
	/// </summary>
	public void HandleNotification(OBDEZA.MNotificationIndex notificationID, object sender, object userInfo)
	{
		if (notificationID == OBDEZA.MNotificationIndex.GET_SOCIAL_IM_PIC)
		{
			int uid = (int)sender;
			UnityEngine.Texture2D userImPic = SocialPlatformManager.GetInstance().GetUserImPic(uid, string.Empty);
		}
	}

	public void _UpdateTeamInformation()
	{
	}

	private void OnApplicationPause(bool pauseStatus)
	{
	}

	/// <summary>
	/// The share targets that ShowSelectionDialog can record.
	/// </summary>
	public enum SelectionType : int
	{
		NONE = 0,
		GUILD_CHAT = 1,
		CLIPBOARD = 2,
		LINE = 3
	}
}
