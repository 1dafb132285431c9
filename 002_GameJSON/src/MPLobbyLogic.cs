using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The multiplayer lobby as the screens use it: connects the signed-in player, creates, finds,
/// joins and leaves rooms, moves between the room-setting, waiting-room and game views, starts
/// the game (master) and passes the room's events on to every added listener
/// (IMPWaitingRoomListener). The room and network work is done by MPLobbyLogicInternal and
/// MPNetworkLayer. One instance, made on first use.
/// </summary>
public class MPLobbyLogic : IMPWaitingRoomListener
{
	/// <summary>
	/// What the room-setting view is opened for.
	/// </summary>
	public enum SettingView
	{
		CreateRoom,
		SearchRoom,
		InsideRoom,
		// the co-op room setting, opened as CreateRoom, creates its room only as ListStory (its floor chosen from the
		// story's floor list): one view
		ListStory = CreateRoom,
	}

	// Player-pref keys of the room the last game was played in (for stamina compensation).
	public const string KEY_ROOM_HASH = "MP_ROOM_HASH";
	public const string KEY_ROOM_HASH_VERSION = "MP_ROOM_HASH_VERSION";

	private static MPLobbyLogic _instance;

	private readonly MPLobbyLogicInternal _internal;
	private readonly List<IMPWaitingRoomListener> _listeners = new List<IMPWaitingRoomListener>();

	/// <summary>
	/// Raised when the friends' room list (GetFriendRoomListWithGameMode) has been refreshed.
	/// </summary>
	public event Action onFriendRoomListUpdated;

	/// <summary>
	/// Raised when a join by room code finds no room.
	/// </summary>
	public event Action onJoinRoomWithCodeFailed;

	public static MPLobbyLogic GetInstance()
	{
		if (_instance == null)
		{
			_instance = new MPLobbyLogic();
		}
		return _instance;
	}

	private MPLobbyLogic()
	{
		_internal = new MPLobbyLogicInternal(new GameObject("[MPLobbyLogic]"));
		_internal.logic = this;
	}

	// ------------------------------------------------------------------------------------------
	// Room hash (persisted)

	public static void SetRoomHash(string roomPid, int gamePlayId)
	{
		IMPlayerPrefManager.SetString(KEY_ROOM_HASH, roomPid ?? string.Empty);
		IMPlayerPrefManager.SetInt(KEY_ROOM_HASH_VERSION, gamePlayId);
	}

	public static void GetRoomHash(out string roomHash, out int version)
	{
		roomHash = IMPlayerPrefManager.GetString(KEY_ROOM_HASH, string.Empty);
		version = IMPlayerPrefManager.GetInt(KEY_ROOM_HASH_VERSION, 0);
	}

	public static void ResetRoomHash()
	{
		IMPlayerPrefManager.SetString(KEY_ROOM_HASH, string.Empty);
		IMPlayerPrefManager.SetInt(KEY_ROOM_HASH_VERSION, 0);
	}

	// ------------------------------------------------------------------------------------------
	// Listeners

	public void AddEventListener(IMPWaitingRoomListener listener)
	{
		if (listener != null && !_listeners.Contains(listener))
		{
			_listeners.Add(listener);
		}
	}

	public void RemoveEventListener(IMPWaitingRoomListener listener)
	{
		_listeners.Remove(listener);
	}

	private void _Each(Action<IMPWaitingRoomListener> call)
	{
		foreach (IMPWaitingRoomListener listener in _listeners.ToArray())
		{
			call(listener);
		}
	}

	// ------------------------------------------------------------------------------------------
	// Connection

	public MPWaitingRoom GetCurrentRoom()
	{
		return _internal.waitingRoom;
	}

	public bool IsInRoom()
	{
		return _internal.IsInRoom();
	}

	/// <summary>
	/// Signs the player in to the lobby (profile from the signed-in user) and connects.
	/// </summary>
	public void Connect()
	{
		User user = Game.runtimeData != null ? Game.runtimeData.user : null;
		if (user != null)
		{
			Card leader = user.currentTeam != null ? user.currentTeam.leaderCard : null;
			// The icon url, token, api version, revision, setting hash and room name prefix are
			// settled nowhere in the client: left empty (0).
			_internal.Initialize(user.uid.ToString(), user.name, string.Empty, user.level,
				user.multiplayRecordData.scores, user.multiplayRecordData.wins, user.multiplayGroup,
				leader != null ? leader.monsterId : 0, leader != null ? leader.level : 0,
				leader != null ? leader.refineLevel : 0, leader != null ? leader.skillLevel : 0,
				leader != null ? leader.skinId : 0, string.Empty,
				user.currentTeam != null ? user.currentTeam.ToByteArray() : null,
				0, 0, string.Empty, RankHash(MPGame.GameMode.Ranking), string.Empty);
			// the friends and guild members whose rooms the lobby asks for once connected
			_internal.UpdateFriendList(Game.runtimeData.friends.ConvertAll(friend => friend.uid.ToString()).ToArray(),
				new List<int>(Game.runtimeData.guildMembers.Keys).ConvertAll(uid => uid.ToString()).ToArray());
		}
		_internal.Connect();
	}

	public void Disconnect()
	{
		_internal.Disconnect();
	}

	// ------------------------------------------------------------------------------------------
	// Rooms

	/// <summary>
	/// The number of players a room of this mode holds.
	/// </summary>
	public static int MaxPlayersOf(MPGame.GameMode mode)
	{
		switch (mode)
		{
		case MPGame.GameMode.Coop2Players:
			return 2;
		case MPGame.GameMode.Coop3Players:
			return 3;
		case MPGame.GameMode.Ranking:
			return MPGameLogic.GetInstance().GetConfig().minPlayerRequiredForRankGame;
		default:
			return 4;
		}
	}

	private int _group
	{
		get
		{
			User user = Game.runtimeData != null ? Game.runtimeData.user : null;
			return user != null ? user.multiplayGroup : 0;
		}
	}

	private byte[] _currentTeamBytes
	{
		get
		{
			User user = Game.runtimeData != null ? Game.runtimeData.user : null;
			return user != null && user.currentTeam != null ? user.currentTeam.ToByteArray() : null;
		}
	}

	private byte[] _coopTeamBytes
	{
		get
		{
			Team team = MultiPlay_Lobby_View_Data.GetInstance().coopTeam;
			return team != null ? team.ToByteArray() : null;
		}
	}

	/// <summary>
	/// The room setting's hash: what every room a random join may pick shares with this setting
	/// (game mode, group, stamina option); floor and team mode are matched on their own, as they
	/// may be left open.
	/// </summary>
	private string RoomHash(MPGame.GameMode mode, MPGame.StaminaOption staminaOption)
	{
		return (int)mode + "|" + _group + "|" + (int)staminaOption;
	}

	/// <summary>
	/// The rank hash: ranking rooms match players of one group and sub-group; other modes have none.
	/// </summary>
	private string RankHash(MPGame.GameMode mode)
	{
		User user = Game.runtimeData != null ? Game.runtimeData.user : null;
		return mode == MPGame.GameMode.Ranking && user != null ? user.multiplayGroup + "|" + user.multiplaySubGroup : string.Empty;
	}

	public bool CreateRoom(MPGame.GameMode mode, bool isPrivate, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isDetailedDisplay)
	{
		Connect();
		byte[] team = _currentTeamBytes;
		return _internal.CreateRoom(mode, _group, MaxPlayersOf(mode), isPrivate, floorId, teamMode, staminaOption,
			team, team, RoomHash(mode, staminaOption), RankHash(mode), _coopTeamBytes, isDetailedDisplay);
	}

	public bool CreateOrJoinRandomRoom(MPGame.GameMode mode, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId)
	{
		Connect();
		byte[] team = _currentTeamBytes;
		return _internal.CreateOrJoinRandomRoom(mode, _group, MaxPlayersOf(mode), floorId, teamMode, staminaOption,
			isRandomTeamMode, anyFloorId, team, team, RoomHash(mode, staminaOption), RankHash(mode), _coopTeamBytes);
	}

	public bool JoinRoom(string playerUid)
	{
		Connect();
		return _internal.JoinRoom(playerUid);
	}

	public bool JoinRoomByCode(string code)
	{
		Connect();
		return _internal.JoinRoomByCode(code);
	}

	public List<MPRoomInfo> GetFriendRoomListWithGameMode(MPGame.GameMode mode)
	{
		return _internal.GetFriendRoomListWithGameMode(mode);
	}

	public void UpdateRoomSetting(int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isPrivate)
	{
		_internal.UpdateRoomSetting(floorId, teamMode, staminaOption, isPrivate);
	}

	public bool KickPlayer(int uid, string message)
	{
		return _internal.KickPlayer(uid, message);
	}

	public void SendChatMessage(string message)
	{
		_internal.SendChatMessage(message);
	}

	public void SetLocalPlayerIsReady(bool isReady)
	{
		_internal.SetLocalPlayerIsReady(isReady);
	}

	public void SendLobby_PlayerStatusChanged(MPGame.PlayerStatus status)
	{
		_internal.SendLobby_PlayerStatusChanged(status);
	}

	/// <summary>
	/// The master starts the game: every other player must be ready and the mode's minimum of
	/// players present; then each player confirms, the listeners hear OnLaunchGame, the game
	/// loads and the master fetches the floor for everyone.
	/// </summary>
	public void LaunchGame()
	{
		MPWaitingRoom room = GetCurrentRoom();
		if (room == null || !room.IsMaster())
		{
			return;
		}
		foreach (MPRoomPlayer player in room.GetPlayerList())
		{
			if (!player.isLocal && player.playerStatusDetails != MPGame.PlayerStatus.IsReady)
			{
				OnLaunchGameFailed(MPGame.FailReason.SomeoneIsNotReady, string.Empty);
				return;
			}
		}
		if (room.PlayerCount() < MPGameLogic.GetInstance().MinPlayerRequired(room.gameMode))
		{
			OnLaunchGameFailed(MPGame.FailReason.NotEnoughPlayersToStartGame, Locale.t("LABEL_591"));
			return;
		}
		_internal.SendLobby_ConfirmPlayerIsReady(true, delegate (bool allReady)
		{
			if (!allReady)
			{
				OnLaunchGameFailed(MPGame.FailReason.SomeoneIsNotReady, string.Empty);
				return;
			}
			OnLaunchGame(room);
			MPGameLogic.GetInstance().LoadGame();
			MPGameLogic.GetInstance().GetCurrentFloorData();
		});
	}

	// ------------------------------------------------------------------------------------------
	// Views

	public void EnterCoopPlayRoomSettingView(SettingView settingView)
	{
		View.ViewData data = new View.ViewData();
		data.setParamObject("viewType", settingView);
		ViewController.SwitchView(ViewIndex.COOPPLAY_ROOMSETTING, data);
	}

	public void EnterRoomSettingView(SettingView settingView)
	{
		View.ViewData data = new View.ViewData();
		data.setParamObject("viewType", settingView);
		ViewController.SwitchView(ViewIndex.MULTIPLAY_ROOMSETTING, data);
	}

	/// <summary>
	/// The waiting room's view: the co-op lobby for co-op rooms, else the multiplayer lobby.
	/// </summary>
	public void EnterWaitingRoomView()
	{
		MPWaitingRoom room = GetCurrentRoom();
		if (room == null)
		{
			return;
		}
		bool coop = room.gameMode == MPGame.GameMode.Coop2Players || room.gameMode == MPGame.GameMode.Coop3Players;
		ViewController.SwitchView(coop ? ViewIndex.COOPPLAY_LOBBY : ViewIndex.MULTIPLAY_LOBBY);
	}

	/// <summary>
	/// Leaves the room (the caller chooses the next view).
	/// </summary>
	public void ExitWaitingRoomView()
	{
		if (_internal.IsInRoom())
		{
			_internal.LeaveRoom();
		}
	}

	public void EnterGamePlayView()
	{
		_internal.EnterGamePlay();
	}

	public void ExitGamePlayView(bool isCompleted)
	{
		_internal.ExitGamePlay();
		MPDebugger.Log("ExitGamePlayView completed=" + isCompleted);
	}

	// ------------------------------------------------------------------------------------------
	// Game messages

	public void SendGame_PlayerGameState(int gameId, MPGame.PlayerGameState playerState, float completeTime, long maxDamage, float combo, int moveGemRound, float hpPercentage, float realTime, int timeFlag, int waveCombo)
	{
		_internal.SendGame_PlayerGameState(gameId, playerState, completeTime, maxDamage, combo, moveGemRound, hpPercentage, realTime, timeFlag, waveCombo);
	}

	public void SendGame_SyncPlayerAttack(float progress, float avgCombo, int moveGemRound, int combo, float time, float hpPercentage, float realTime, int timeFlag, int waveCombo)
	{
		_internal.SendGame_SyncPlayerAttack(progress, avgCombo, moveGemRound, combo, time, hpPercentage, realTime, timeFlag, waveCombo);
	}

	public void SendGame_SyncPlayerRandomSkillTriggered(int skillIndex)
	{
		_internal.SendGame_SyncPlayerRandomSkillTriggered(skillIndex);
	}

	public void SendGame_SyncPlayerCoopSkillEnd()
	{
		_internal.SendGame_SyncPlayerCoopSkillEnd();
	}

	public void SendGame_CoopPlayerMonsterLocked(int monsterIndex)
	{
		_internal.SendGame_CoopPlayerMonsterLocked(monsterIndex);
	}

	public void SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus status)
	{
		_internal.SendGame_CoopPlayerStatusChanged(status);
	}

	public void SendGame_EmojiIcon(int playerIndex, int iconIndex)
	{
		_internal.SendGame_EmojiIcon(playerIndex, iconIndex);
	}

	public void SendGame_CoopPlayerFinalHealAmount(int healAmount)
	{
		_internal.SendGame_CoopPlayerFinalHealAmount(healAmount);
	}

	public void SendGame_CoopPlayerHealAmountUpdate(int healAmount)
	{
		_internal.SendGame_CoopPlayerHealAmountUpdate(healAmount);
	}

	public void SendGame_CoopPlayerAtkValueUpdate(byte[] atkValue)
	{
		_internal.SendGame_CoopPlayerAtkValueUpdate(atkValue);
	}

	public void SendGame_CoopPlayerUseSkillUpdate(int monsterArray, int skillIndex, string element, int randomSeed, string lv2Gem, int restoreGameplaySeed)
	{
		_internal.SendGame_CoopPlayerUseSkill(monsterArray, skillIndex, element, randomSeed, lv2Gem, restoreGameplaySeed);
	}

	public void SendGame_CoopHostPlayerData(byte[] hostInfo)
	{
		_internal.SendGame_CoopHostPlayerInfo(hostInfo);
	}

	public void SendGame_CoopPlayerStatus(byte[] statusInfo)
	{
		_internal.SendGame_CoopPlayerStatus(statusInfo);
	}

	public void SendGame_CoopPlayerRoundStart()
	{
		_internal.SendGame_CoopPlayerRoundStart();
	}

	public void SendGame_CoopPlayerRoundStartSkillWait()
	{
		_internal.SendGame_CoopPlayerRoundStartSkillWait();
	}

	// ------------------------------------------------------------------------------------------
	// From MPLobbyLogicInternal

	public void OnMP_UpdatedFriendList()
	{
		_internal.FetchFriendRooms();
		if (onFriendRoomListUpdated != null)
		{
			onFriendRoomListUpdated();
		}
	}

	public void OnMP_CreatedRoom()
	{
		MPDebugger.Log("MPLobbyLogic::OnMP_CreatedRoom");
	}

	public void OnMP_JoinedRoom()
	{
		MPDebugger.Log("MPLobbyLogic::OnMP_JoinedRoom");
	}

	public void OnMP_JoinRoomWithCodeFailed()
	{
		MPDebugger.Log("MPLobbyLogic::OnMP_JoinRoomWithCodeFailed");
		if (onJoinRoomWithCodeFailed != null)
		{
			onJoinRoomWithCodeFailed();
		}
	}

	public void OnMP_Disconnected()
	{
		MPDebugger.Log("MPLobbyLogic::OnMP_Disconnected");
		MPWaitingRoom room = GetCurrentRoom();
		_Each(l => l.OnLocalPlayerDisconnected(room));
	}

	// ------------------------------------------------------------------------------------------
	// IMPWaitingRoomListener: the room's events, passed on

	/// <summary>
	/// Entering a room opens its waiting-room view, then the listeners hear of it.
	/// </summary>
	public void OnJoinedWaitingRoom(MPWaitingRoom room)
	{
		EnterWaitingRoomView();
		_Each(l => l.OnJoinedWaitingRoom(room));
	}

	public void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player) { _Each(l => l.OnPlayerJoined(room, player)); }
	public void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player) { _Each(l => l.OnPlayerQuited(room, player)); }
	public void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player) { _Each(l => l.OnPlayerReconnected(room, player)); }
	public void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player) { _Each(l => l.OnPlayerBecomeInactive(room, player)); }
	public void OnLocalPlayerDisconnected(MPWaitingRoom room) { _Each(l => l.OnLocalPlayerDisconnected(room)); }
	public void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message) { _Each(l => l.OnPlayerKicked(room, player, message)); }
	public void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player) { _Each(l => l.OnPlayerTeamUpdated(room, player)); }
	public void OnPlayerListUpdated(MPWaitingRoom room) { _Each(l => l.OnPlayerListUpdated(room)); }
	public void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "") { _Each(l => l.OnPlayerPropertyUpdated(room, player, changedProperties, message)); }
	public void OnChatMessageReceived(int fromUid, string fromName, string message) { _Each(l => l.OnChatMessageReceived(fromUid, fromName, message)); }
	public void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady) { _Each(l => l.OnPlayerIsReadyReceived(fromUid, fromName, isReady)); }
	public void OnAllPlayersStatusReceived(MPWaitingRoom room) { _Each(l => l.OnAllPlayersStatusReceived(room)); }
	public void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties) { _Each(l => l.OnRoomSettingUpdated(room, changedProperties)); }
	public void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player) { _Each(l => l.OnPlayerStatusUpdated(room, player)); }
	public void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master) { _Each(l => l.OnMasterSwitched(room, master)); }
	public void OnLaunchGame(MPWaitingRoom room) { _Each(l => l.OnLaunchGame(room)); }
	public void OnLaunchGameFailed(MPGame.FailReason error, object errorMessage) { _Each(l => l.OnLaunchGameFailed(error, errorMessage)); }
	public void OnCoopTeamUpdate(MPWaitingRoom room, MPRoomPlayer player) { _Each(l => l.OnCoopTeamUpdate(room, player)); }

	/// <summary>
	/// The master started the game: the listeners hear of it and this player's game loads (the
	/// floor data follows from the master).
	/// </summary>
	public void OnStartGameplayReceived(MPWaitingRoom room)
	{
		_Each(l => l.OnStartGameplayReceived(room));
		if (!room.IsMaster())
		{
			MPGameLogic.GetInstance().LoadGame();
		}
	}
}
