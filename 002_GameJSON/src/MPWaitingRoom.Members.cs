/*
 * Keeps this client's picture of one multiplayer room in step with the network layer. Attach loads
 * a Snapshot and stores the layer. The layer then feeds every event through OnEventHandler: room
 * events update the fields and the player list and notify eventListener, and game messages go
 * straight to the MPGameLogic singleton. The SetRoom* methods write the field locally and, through
 * _Sync, send it keyed by its RoomPropertyChange number; other clients apply it in
 * _OnRoomProperty. After CleanUp there is no layer, so the setters only change local state until
 * the next Attach.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The room this client is in, before and between games: its settings (mode, floor, team mode,
/// stamina, the teams the mode uses), its players and who is master. It follows the network
/// layer's events (IMPNetworkEventListener): players joining and leaving, property changes, and
/// the lobby and game messages, which it passes to eventListener (the lobby logic) and
/// MPGameLogic. The SetRoom* setters change the setting here and, with sync, for the others.
/// </summary>
public partial class MPWaitingRoom : IMPNetworkEventListener
{
	/// <summary>
	/// Which room settings changed (bits; the first ones as MPGame.RoomProperty).
	/// </summary>
	[Flags]
	public enum RoomPropertyChange
	{
		/// <summary>
		/// Each number is the key that _Sync sends and that _OnRoomProperty switches on, so senders
		/// and receivers must agree on it.
		/// </summary>
		PlayerCount = (int)MPGame.RoomProperty.MaxPlayers,
		TeamMode = (int)MPGame.RoomProperty.TeamMode,
		FloorId = (int)MPGame.RoomProperty.FloorId,
		GameMode = (int)MPGame.RoomProperty.GameMode,
		Code = (int)MPGame.RoomProperty.Code,
		SuggestedTeam = (int)MPGame.RoomProperty.SuggestedTeam,
		StaminaOption = (int)MPGame.RoomProperty.StaminaOption,
		IsPrivate = (int)MPGame.RoomProperty.IsPrivate,
		CoopTeam = (int)MPGame.RoomProperty.CoopTeam,
		CoopPlayerSlot = (int)MPGame.RoomProperty.CoopPlayerSlot,
		IsDetailedDisplay = (int)MPGame.RoomProperty.IsDetailedDisplay,
		/// <summary>
		/// A value equal to one above would give _OnRoomProperty's switch two identical case
		/// labels, which does not compile.
		/// </summary>
		GameLobbyId = 0x800,
		GamePlayId = 0x1000,
		FloorData = 0x2000,
	}

	/// <summary>
	/// Where the room is: waiting, loading a game, playing it.
	/// </summary>
	public enum State
	{
		Waiting,
		Loading,
		Playing,
	}

	/// <summary>
	/// The room as the network layer hands it over on joining.
	/// </summary>
	public class Snapshot
	{
		public string roomPid = string.Empty;
		public string code = string.Empty;
		public int masterActorId;
		public int localActorId;
		public bool isPrivate;
		public MPGame.GameMode gameMode;
		public int maxPlayers;
		public int floorId;
		public MPGame.TeamMode teamMode;
		public MPGame.StaminaOption staminaOption;
		public bool isDetailedDisplay;
		public byte[] suggestedTeam;
		public byte[] masterTeam;
		public byte[] coopTeam;
		public byte[] coopHelper;
		public int[] coopPlayerSlot = new int[0];
		public int gameLobbyId;
		public int gamePlayId;
		public List<MPRoomPlayer> players = new List<MPRoomPlayer>();
	}

	/// <summary>
	/// Optional; every call through it is null-checked, so with no listener the events still update
	/// the room's state.
	/// </summary>
	public IMPWaitingRoomListener eventListener;
	/// <summary>
	/// One-shot callback for a ready check; it is cleared before it is invoked, and this class only
	/// ever passes true.
	/// </summary>
	public Action<bool> onConfirmPlayerIsReadyCompleted;

	public string roomPid = string.Empty;
	public string code = string.Empty;
	public MPGame.GameMode gameMode;
	public int maxPlayers;
	public int floorId;
	public MPGame.TeamMode teamMode;
	public MPGame.StaminaOption staminaOption = MPGame.StaminaOption.Normal;
	public bool isPrivate;
	public bool isDetailedDisplay;
	public int gameLobbyId;
	public int gamePlayId;
	// One actor id per co-op position, 0 for an empty one.
	public int[] coopPlayerSlot = new int[0];
	public byte[] floorData;
	public State state = State.Waiting;

	public Team suggestedTeam;
	public Helper suggestedHelper;
	public Team masterTeam;
	public Helper masterHelper;
	public Team coopTeam;
	public Helper coopHelper;
	// The co-op helper as the room sent it (kept for the next game room).
	public byte[] coopHelperBytes;

	/// <summary>
	/// Null before Attach and after CleanUp; every send checks it, so nothing reaches the network
	/// then.
	/// </summary>
	private MPNetworkLayer _layer;
	private readonly List<MPRoomPlayer> _players = new List<MPRoomPlayer>();
	/// <summary>
	/// Actor ids that have answered the current ready check; ResetReplyFlags empties it.
	/// </summary>
	private readonly HashSet<int> _readyReplies = new HashSet<int>();
	/// <summary>
	/// Actor ids that GetActivePlayerList leaves out; emptied on Attach and CleanUp, and an id is
	/// dropped when its actor leaves.
	/// </summary>
	private readonly HashSet<int> _inactiveActors = new HashSet<int>();

	public static T Deserialize<T>(string json)
	{
		return JsonFx.Json.JsonReader.Deserialize<T>(json);
	}

	/// <summary>
	/// Takes over the room the network layer joined.
	/// </summary>
	public void Attach(MPNetworkLayer layer, Snapshot snapshot)
	{
		// Replaces all room state. The list takes the snapshot's player objects themselves,
		// whereas joins add clones.
		_layer = layer;
		roomPid = snapshot.roomPid;
		code = snapshot.code;
		gameMode = snapshot.gameMode;
		maxPlayers = snapshot.maxPlayers;
		floorId = snapshot.floorId;
		teamMode = snapshot.teamMode;
		staminaOption = snapshot.staminaOption;
		isPrivate = snapshot.isPrivate;
		isDetailedDisplay = snapshot.isDetailedDisplay;
		gameLobbyId = snapshot.gameLobbyId;
		gamePlayId = snapshot.gamePlayId;
		// A null slot array becomes empty, so the slot loops in join and leave simply do nothing.
		coopPlayerSlot = snapshot.coopPlayerSlot ?? new int[0];
		suggestedTeam = _TeamOf(snapshot.suggestedTeam);
		masterTeam = _TeamOf(snapshot.masterTeam);
		coopTeam = _TeamOf(snapshot.coopTeam);
		coopHelperBytes = snapshot.coopHelper;
		coopHelper = _HelperOf(snapshot.coopHelper);
		_players.Clear();
		_players.AddRange(snapshot.players);
		// Clears ready replies and inactive ids left over from a previous room.
		_readyReplies.Clear();
		_inactiveActors.Clear();
		state = State.Waiting;
	}

	private static Team _TeamOf(byte[] bytes)
	{
		// Null and empty bytes both mean "no team" and give null.
		return bytes != null && bytes.Length > 0 ? new Team(bytes) : null;
	}

	// The co-op helper from its card's bytes (Helper.ToByteArray); null for none.
	private static Helper _HelperOf(byte[] bytes)
	{
		Card card = Card.ParseCard(bytes, 0);
		return card != null ? new Helper() { helperCard = card } : null;
	}

	// ------------------------------------------------------------------------------------------
	// Players

	public IList<MPRoomPlayer> GetPlayerList()
	{
		return _players.AsReadOnly();
	}

	/// <summary>
	/// The players still connected (not gone inactive).
	/// </summary>
	public IList<MPRoomPlayer> GetActivePlayerList()
	{
		// Builds a new list on every call, so later joins or leaves do not change a list already
		// returned.
		return _players.Where(p => !_inactiveActors.Contains(p.actorId)).ToList();
	}

	public int PlayerCount()
	{
		return _players.Count;
	}

	public MPRoomPlayer GetPlayerByActorId(int actorId)
	{
		return _players.FirstOrDefault(p => p.actorId == actorId);
	}

	public MPRoomPlayer GetPlayerByUid(int uid)
	{
		return _players.FirstOrDefault(p => p.uidAsInt == uid);
	}

	public MPRoomPlayer GetPlayerByPid(string pid)
	{
		return _players.FirstOrDefault(p => p.pid == pid);
	}

	public MPRoomPlayer mainPlayer
	{
		// Null before Attach or after CleanUp, when the list is empty.
		get { return _players.FirstOrDefault(p => p.isLocal); }
	}

	public MPRoomPlayer masterPlayer
	{
		get { return _players.FirstOrDefault(p => p.isMasterClient); }
	}

	public bool IsMaster()
	{
		MPRoomPlayer self = mainPlayer;
		return self != null && self.isMasterClient;
	}

	/// <summary>
	/// Gives the player with this pid a co-op position (1-based); the local player publishes it.
	/// </summary>
	public void SetCoopPlayerIndex(string pid, int index)
	{
		MPRoomPlayer player = GetPlayerByPid(pid);
		if (player == null)
		{
			return;
		}
		player.coopPlayerIndex = index;
		// For a remote player only the local copy changes; their own client publishes the index,
		// which arrives here through _OnPlayerProperty.
		if (player.isLocal && _layer != null)
		{
			// The cast keeps the low byte, so an index of 256 would be sent as 0.
			_layer.SetPlayerProperty(MPNetworkLayer.PROPERTY_COOP_INDEX, (byte)index);
		}
	}

	// ------------------------------------------------------------------------------------------
	// Settings

	public void SetRoomTeamMode(MPGame.TeamMode value, bool sync)
	{
		// The field changes even when sync is false or no layer is attached; only the send depends
		// on those.
		teamMode = value;
		_Sync(RoomPropertyChange.TeamMode, value, sync);
	}

	public void SetRoomMaxPlayerCount(int value, bool sync)
	{
		maxPlayers = value;
		_Sync(RoomPropertyChange.PlayerCount, value, sync);
	}

	public void SetRoomFloorId(int value, bool sync)
	{
		floorId = value;
		_Sync(RoomPropertyChange.FloorId, value, sync);
	}

	public void SetRoomStaminaOption(MPGame.StaminaOption value, bool sync)
	{
		staminaOption = value;
		_Sync(RoomPropertyChange.StaminaOption, value, sync);
	}

	public void SetRoomIsPrivate(bool value, bool sync)
	{
		isPrivate = value;
		_Sync(RoomPropertyChange.IsPrivate, value, sync);
	}

	public void SetRoomGameLobbyId(int value, bool sync)
	{
		gameLobbyId = value;
		_Sync(RoomPropertyChange.GameLobbyId, value, sync);
	}

	public void SetRoomGamePlayId(int value, bool sync)
	{
		gamePlayId = value;
		_Sync(RoomPropertyChange.GamePlayId, value, sync);
	}

	/// <summary>
	/// The co-op team (and its helper) every member plays with.
	/// </summary>
	public void SetRoomSelfCoopTeam(byte[] team, byte[] helper, bool sync)
	{
		coopTeam = _TeamOf(team);
		coopHelperBytes = helper;
		coopHelper = _HelperOf(helper);
		// Team first, then helper: _OnRoomProperty reads them back as pair[0] and pair[1].
		_Sync(RoomPropertyChange.CoopTeam, new object[] { team, helper }, sync);
	}

	/// <summary>
	/// The master's floor data for the game (first byte a MPGame.FloorDataByteType); null clears
	/// it once the game has started.
	/// </summary>
	public void SetRoomFloorData(byte[] data)
	{
		floorData = data;
		// Always sent; receivers pass only non-empty data on to MPGameLogic.
		_Sync(RoomPropertyChange.FloorData, data, true);
	}

	private void _Sync(RoomPropertyChange change, object value, bool sync)
	{
		if (sync && _layer != null)
		{
			_layer.SetRoomProperty((int)change, value);
		}
	}

	public void ToLoadGameState()
	{
		state = State.Loading;
	}

	public void ToStartGameState()
	{
		state = State.Playing;
	}

	/// <summary>
	/// Call before starting a new ready check, or replies from an earlier check would count toward
	/// it.
	/// </summary>
	public void ResetReplyFlags()
	{
		_readyReplies.Clear();
	}

	/// <summary>
	/// The room is left: players, listeners and callbacks are dropped.
	/// </summary>
	public void CleanUp()
	{
		_players.Clear();
		_readyReplies.Clear();
		_inactiveActors.Clear();
		eventListener = null;
		onConfirmPlayerIsReadyCompleted = null;
		_layer = null;
		state = State.Waiting;
	}

	// ------------------------------------------------------------------------------------------
	// Events

	public bool OnEventHandler(byte eventCode, object content, int senderId)
	{
		// Null for an actor not in the list; below this gives uid 0 and an empty chat name.
		MPRoomPlayer sender = GetPlayerByActorId(senderId);
		switch (eventCode)
		{
		case MPNetworkLayer.EVENT_PLAYER_JOINED:
			// Each room keeps its own copy of the player.
			_OnPlayerJoined(((MPRoomPlayer)content).Clone());
			return true;
		case MPNetworkLayer.EVENT_PLAYER_LEFT:
			_OnPlayerLeft((int)content);
			return true;
		case MPNetworkLayer.EVENT_MASTER_SWITCHED:
			_OnMasterSwitched((int)content);
			return true;
		case MPNetworkLayer.EVENT_PLAYER_PROPERTY:
			_OnPlayerProperty((object[])content);
			return true;
		case MPNetworkLayer.EVENT_ROOM_PROPERTY:
			// The content is a pair: the RoomPropertyChange number, then the new value.
			object[] change = (object[])content;
			_OnRoomProperty((int)change[0], change[1]);
			return true;
		case MPNetworkLayer.EVENT_START_GAMEPLAY:
			if (eventListener != null)
			{
				eventListener.OnStartGameplayReceived(this);
			}
			return true;
		case MPNetworkLayer.EVENT_KICKED:
			if (eventListener != null)
			{
				eventListener.OnPlayerKicked(this, mainPlayer, (string)content);
			}
			return true;
		}

		// Content that is not a byte array becomes an empty one, so the handlers below never
		// receive null.
		byte[] bytes = content as byte[] ?? new byte[0];
		int senderUid = sender != null ? sender.uidAsInt : 0;
		MPGameLogic game = MPGameLogic.GetInstance();
		switch ((MPGame.Msg)eventCode)
		{
		case MPGame.Msg.Lobby_ChatMessage:
			if (eventListener != null)
			{
				eventListener.OnChatMessageReceived(senderUid, sender != null ? sender.name : string.Empty, System.Text.Encoding.UTF8.GetString(bytes));
			}
			return true;
		case MPGame.Msg.Lobby_ConfirmPlayerIsReady:
			if (_layer != null)
			{
				// Every client answers a ready check at once, without looking at its own status.
				_layer.SendMessage((int)MPGame.Msg.Lobby_ConfirmPlayerIsReady_Reply, null, true, true, false);
			}
			return true;
		case MPGame.Msg.Lobby_ConfirmPlayerIsReady_Reply:
			_readyReplies.Add(senderId);
			// Completes once every player except the local one has replied: with local A and
			// remote B and C, B's reply alone waits, and C's reply then completes it.
			if (onConfirmPlayerIsReadyCompleted != null && _players.All(p => p.isLocal || _readyReplies.Contains(p.actorId)))
			{
				// Taken and cleared before the call, so later replies or a re-entrant call cannot
				// fire it twice.
				Action<bool> completed = onConfirmPlayerIsReadyCompleted;
				onConfirmPlayerIsReadyCompleted = null;
				completed(true);
			}
			return true;
		case MPGame.Msg.Lobby_KickPlayer:
			MPRoomPlayer self = mainPlayer;
			// Acts only when the first four bytes, read as an int, equal the local actor id;
			// shorter content is ignored. Unlike EVENT_KICKED, the reason passed is empty.
			if (self != null && bytes.Length >= 4 && BitConverter.ToInt32(bytes, 0) == self.actorId && eventListener != null)
			{
				eventListener.OnPlayerKicked(this, self, string.Empty);
			}
			return true;
		case MPGame.Msg.Game_SyncPlayerAttackData:
			game.ReceiveSyncPlayerAttackMessage(senderUid, bytes);
			return true;
		case MPGame.Msg.Game_SyncPlayerRandomSkillTriggered:
			game.ReceiveSyncPlayerRandomSkillTriggeredMessage(senderUid, bytes);
			return true;
		case MPGame.Msg.Game_SyncPlayerCoopSkillEnd:
			game.ReceiveCoopSkillEnd();
			return true;
		case MPGame.Msg.Game_CoopPlayerGameState:
			game.ReceiveCoopPlayerStatusChange(senderUid, bytes);
			return true;
		case MPGame.Msg.Game_CoopPlayerMonsterLocked:
			game.ReceiveCoopMonsterLocked(bytes);
			return true;
		case MPGame.Msg.Game_CoopPlayerAtkValue:
			game.ReceiveCoopPlayerAtkValueChagne(senderId, bytes);
			return true;
		case MPGame.Msg.Game_CoopPlayerUseSkill:
			game.ReceiveCoopPlayerUseSkill(senderUid, bytes);
			return true;
		case MPGame.Msg.Game_CoopHostPlayerInfo:
			game.ReceiveCoopHostPlayerInfo(senderUid, bytes);
			return true;
		case MPGame.Msg.Game_CoopPlayerHealAmount:
			game.ReceiveCoopHealUpdate(bytes);
			return true;
		case MPGame.Msg.Game_CoopPlayerFinalHealAmount:
			game.ReceiveCoopFinalHealValue(bytes);
			return true;
		case MPGame.Msg.Game_EmojiIcon:
			game.ReceiveEmojiIcon(bytes);
			return true;
		case MPGame.Msg.Game_CoopPlayerStatus:
			game.ReceiveCoopPlayerStatus(senderUid, bytes);
			return true;
		case MPGame.Msg.Game_CoopPlayerRoundStartUseSkill:
			game.ReceiveCoopRoundStartUseSkill(senderUid);
			return true;
		case MPGame.Msg.Game_CoopPlayerRoundStartEvent:
			// a round starts only while an enemy stands, as CoopModeController.PhaseUpdate sends it (a zone's end starts none)
			if (CoopModeController.instance != null && Labyrinth.BattleZoneEnemy.Count > 0)
			{
				CoopModeController.instance.PlayerRoundStart();
			}
			return true;
		case MPGame.Msg.Game_PlayerGameState:
			game.ReceivePlayerGameStateMessage(senderUid, bytes);
			return true;
		}
		// False for any code that neither switch handles.
		return false;
	}

	private void _OnPlayerJoined(MPRoomPlayer player)
	{
		// A null player or one whose actor id is already listed is ignored, so a repeated join
		// event adds nothing.
		if (player == null || GetPlayerByActorId(player.actorId) != null)
		{
			return;
		}
		_players.Add(player);
		// Takes the first empty (0) co-op slot: slots [5,0,0] and actor 7 give [5,7,0]. With no
		// empty slot, the player gets none.
		for (int i = 0; i < coopPlayerSlot.Length; i++)
		{
			if (coopPlayerSlot[i] == 0)
			{
				coopPlayerSlot[i] = player.actorId;
				break;
			}
		}
		if (eventListener != null)
		{
			eventListener.OnPlayerJoined(this, player);
			eventListener.OnPlayerListUpdated(this);
		}
	}

	private void _OnPlayerLeft(int actorId)
	{
		MPRoomPlayer player = GetPlayerByActorId(actorId);
		if (player == null)
		{
			return;
		}
		// The actor is removed from the ready and inactive sets too, so a rejoin under the same id
		// starts fresh.
		_players.Remove(player);
		_readyReplies.Remove(actorId);
		_inactiveActors.Remove(actorId);
		// Every slot holding this id is emptied, not only the first one.
		for (int i = 0; i < coopPlayerSlot.Length; i++)
		{
			if (coopPlayerSlot[i] == actorId)
			{
				coopPlayerSlot[i] = 0;
			}
		}
		if (eventListener != null)
		{
			eventListener.OnPlayerQuited(this, player);
			eventListener.OnPlayerListUpdated(this);
		}
	}

	private void _OnMasterSwitched(int masterActorId)
	{
		// Exactly one player is marked master. If the id is not listed, no one is, and no event is
		// sent.
		foreach (MPRoomPlayer player in _players)
		{
			player.isMasterClient = player.actorId == masterActorId;
		}
		MPRoomPlayer master = masterPlayer;
		if (master != null && eventListener != null)
		{
			eventListener.OnMasterSwitched(this, master);
		}
	}

	private void _OnPlayerProperty(object[] change)
	{
		// The change is [actorId, key, byte value]; changes for unknown actors are dropped.
		MPRoomPlayer player = GetPlayerByActorId((int)change[0]);
		if (player == null)
		{
			return;
		}
		string key = (string)change[1];
		byte value = (byte)change[2];
		int changed = 0;
		string message = string.Empty;
		if (key == MPNetworkLayer.PROPERTY_STATUS)
		{
			// The message carries the previous status as a decimal number, read before the new one
			// overwrites it.
			message = ((int)(byte)player.playerStatusDetails).ToString();
			player.playerStatusDetails = (MPGame.PlayerStatus)value;
			player.isReady = player.playerStatusDetails == MPGame.PlayerStatus.IsReady;
			changed = (int)MPRoomPlayer.PropertyType.PlayerStatus;
		}
		else if (key == MPNetworkLayer.PROPERTY_HANDICAP)
		{
			player.handicapMode = (MPGame.HandicapMode)value;
			changed = (int)MPRoomPlayer.PropertyType.HandicapOption;
		}
		else if (key == MPNetworkLayer.PROPERTY_COOP_INDEX)
		{
			player.coopPlayerIndex = value;
			changed = (int)MPRoomPlayer.PropertyType.CoopPlayerIndex;
		}
		// A key not handled above leaves changed at 0, so no event is sent.
		if (eventListener != null && changed != 0)
		{
			eventListener.OnPlayerPropertyUpdated(this, player, changed, message);
			if (changed == (int)MPRoomPlayer.PropertyType.PlayerStatus)
			{
				eventListener.OnPlayerStatusUpdated(this, player);
			}
		}
	}

	private void _OnRoomProperty(int change, object value)
	{
		switch ((RoomPropertyChange)change)
		{
		// Settings handled with break fall through to OnRoomSettingUpdated, as does any number
		// with no case, such as Code or IsDetailedDisplay, which change no field here.
		case RoomPropertyChange.PlayerCount: maxPlayers = (int)value; break;
		case RoomPropertyChange.TeamMode: teamMode = (MPGame.TeamMode)value; break;
		case RoomPropertyChange.FloorId: floorId = (int)value; break;
		case RoomPropertyChange.GameMode: gameMode = (MPGame.GameMode)value; break;
		case RoomPropertyChange.StaminaOption: staminaOption = (MPGame.StaminaOption)value; break;
		case RoomPropertyChange.IsPrivate: isPrivate = (bool)value; break;
		case RoomPropertyChange.SuggestedTeam: suggestedTeam = _TeamOf((byte[])value); break;
		// The received array itself becomes the slot array that joins and leaves then change.
		case RoomPropertyChange.CoopPlayerSlot: coopPlayerSlot = (int[])value; break;
		// The cases that return here do not raise OnRoomSettingUpdated; CoopTeam reports through
		// OnCoopTeamUpdate instead.
		case RoomPropertyChange.GameLobbyId: gameLobbyId = (int)value; return;
		case RoomPropertyChange.GamePlayId: gamePlayId = (int)value; return;
		case RoomPropertyChange.CoopTeam:
			object[] pair = (object[])value;
			coopTeam = _TeamOf((byte[])pair[0]);
			coopHelperBytes = (byte[])pair[1];
			coopHelper = _HelperOf(coopHelperBytes);
			if (eventListener != null)
			{
				eventListener.OnCoopTeamUpdate(this, masterPlayer);
			}
			return;
		case RoomPropertyChange.FloorData:
			// The data is always stored, but only non-empty data goes to MPGameLogic, so clearing
			// it with null or an empty array triggers nothing.
			floorData = (byte[])value;
			if (floorData != null && floorData.Length > 0)
			{
				MPGameLogic.GetInstance().ReceiveSyncFloorDataMessage(floorData);
			}
			return;
		}
		if (eventListener != null)
		{
			eventListener.OnRoomSettingUpdated(this, change);
		}
	}
}
