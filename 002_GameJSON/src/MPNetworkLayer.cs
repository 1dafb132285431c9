using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Photon;

/// <summary>
/// The lobby's network side over Photon (the server at the address of the PHOTON_SERVER
/// setting): rooms, their members, room and player properties and messages between the members.
/// A room is named by its prefix and its 6-digit code (joining by code joins that name); its
/// setting is kept in the room's properties, the profile of each member in the member's. The
/// server's answers and events come in on the game's thread; each client sees its room through
/// an MPWaitingRoom that receives them (IMPNetworkEventListener). Requests made before Connect are
/// queued (MPNetworkAction) and run once the server has taken the connection.
/// </summary>
public class MPNetworkLayer
{
	// Event codes of room changes handed to the waiting room (the game's messages use MPGame.Msg,
	// below 200); the start and the kick go as Photon events with these codes.
	public const byte EVENT_PLAYER_JOINED = 200;
	public const byte EVENT_PLAYER_LEFT = 201;
	public const byte EVENT_PLAYER_PROPERTY = 202;
	public const byte EVENT_ROOM_PROPERTY = 203;
	public const byte EVENT_MASTER_SWITCHED = 204;
	public const byte EVENT_KICKED = 205;
	public const byte EVENT_START_GAMEPLAY = 206;

	// The player property key of the status byte (MPLobbyLogicInternal.SendLobby_PlayerStatusChanged).
	public const string PROPERTY_STATUS = "J";
	public const string PROPERTY_HANDICAP = "H";
	public const string PROPERTY_COOP_INDEX = "C";

	// Room property keys besides the setting's (each MPWaitingRoom.RoomPropertyChange bit as its number).
	const string ROOM_GROUP = "group";
	const string ROOM_HASH = "hash";
	const string ROOM_RANK_HASH = "rankHash";
	const string ROOM_MASTER_TEAM = "masterTeam";
	const string ROOM_PLAYING = "playing";

	// The lobby's object: nothing is put on it (Photon's handler keeps its own object across scenes).
	private readonly GameObject _parent;
	private MPLobbyLogicInternal _lobbyLogic;
	private bool _isConnected;
	private readonly List<IMPNetworkEventListener> _listeners = new List<IMPNetworkEventListener>();
	private readonly Queue<MPNetworkAction> _pendingActions = new Queue<MPNetworkAction>();
	private readonly PhotonClient _client = new PhotonClient();
	private static readonly System.Random _random = new System.Random();

	// The room this client is in (null when none), as the server has told.
	private string _roomName;
	private int _localActorId;
	private int _masterActorId;
	private Dictionary<string, object> _roomProps = new Dictionary<string, object>();
	private readonly Dictionary<int, PhotonActor> _actors = new Dictionary<int, PhotonActor>();

	// The room being created (sent again with a new code when the name is taken), the random
	// join that falls back to creating, and the ids a join by code must match.
	private Dictionary<string, object> _creating;
	private MPNetworkAction _createOrJoin;
	private int[] _joinCheck;

	public string roomNamePrefix = string.Empty;

	public MPNetworkLayer(GameObject parent)
	{
		_parent = parent;
		_client.onConnected += _OnConnected;
		_client.onDisconnected += _OnDisconnected;
		_client.onJoinedRoom += _OnJoinedRoom;
		_client.onOperationFailed += _OnOperationFailed;
		_client.onActorJoined += _OnActorJoined;
		_client.onActorLeft += _OnActorLeft;
		_client.onRoomPropertiesChanged += _OnRoomPropertiesChanged;
		_client.onActorPropertiesChanged += _OnActorPropertiesChanged;
		_client.onEvent += _OnEvent;
		_client.onFriendList += _OnFriendList;
	}

	public MPLobbyLogicInternal lobbyLogic
	{
		get { return _lobbyLogic; }
		set { _lobbyLogic = value; }
	}

	public void Init()
	{
		_isConnected = false;
		_listeners.Clear();
		_pendingActions.Clear();
		_ClearRoom();
	}

	// ------------------------------------------------------------------------------------------
	// Connection

	/// <summary>
	/// Connects to the Photon server as the lobby's player; the queued requests run and the lobby
	/// state is reported once the server has answered. A server that can't be reached is a
	/// disconnection.
	/// </summary>
	public void Connect()
	{
		if (_isConnected)
		{
			return;
		}
		MPPlayer self = _lobbyLogic != null ? _lobbyLogic.mainPlayer : null;
		string address = Environment.GetEnvironmentVariable(LocalPhotonServer.AddressVariable);
		MPDebugger.Log("MPNetworkLayer::Connect " + address);
		if (!_client.Connect(address, self != null ? self.Pid : string.Empty))
		{
			_pendingActions.Clear();
			if (_lobbyLogic != null)
			{
				_lobbyLogic.OnDisconnected();
			}
			return;
		}
		_isConnected = true;
	}

	private void _OnConnected()
	{
		while (_pendingActions.Count > 0)
		{
			_pendingActions.Dequeue().Execute();
		}
		if (_lobbyLogic != null)
		{
			_lobbyLogic.OnUpdatedFriendList();
		}
	}

	public void Disconnect()
	{
		MPDebugger.Log("MPNetworkLayer::Disconnect");
		_client.Disconnect();
		_ClearRoom();
		_pendingActions.Clear();
		_isConnected = false;
	}

	private void _OnDisconnected()
	{
		_isConnected = false;
		_ClearRoom();
		if (_lobbyLogic != null)
		{
			_lobbyLogic.OnDisconnected();
		}
	}

	private bool _QueueUntilConnected(MPNetworkAction action)
	{
		if (_isConnected)
		{
			return false;
		}
		_pendingActions.Enqueue(action);
		Connect();
		return true;
	}
	// ------------------------------------------------------------------------------------------
	// Listeners

	public void RegisterEventListener(MPWaitingRoom room)
	{
		if (room != null && !_listeners.Contains(room))
		{
			_listeners.Add(room);
		}
	}

	public void UnregisterEventListener(MPWaitingRoom room)
	{
		if (room != null)
		{
			_listeners.Remove(room);
		}
	}

	/// <summary>
	/// Hands a room event to the registered listeners until one takes it.
	/// </summary>
	private void Dispatch(byte eventCode, object content, int senderId)
	{
		foreach (IMPNetworkEventListener listener in _listeners.ToArray())
		{
			if (listener.OnEventHandler(eventCode, content, senderId))
			{
				return;
			}
		}
	}

	// ------------------------------------------------------------------------------------------
	// Rooms

	private static string _Key(MPWaitingRoom.RoomPropertyChange change)
	{
		return ((int)change).ToString();
	}

	private string _RoomName(string code)
	{
		return (string.IsNullOrEmpty(roomNamePrefix) ? "ROOM" : roomNamePrefix) + "#" + code;
	}

	private static string _NewCode()
	{
		return _random.Next(0, 1000000).ToString("D6");
	}

	public bool CreateRoom(MPGame.GameMode mode, int group, int maxPlayers, bool isPrivate, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, byte[] suggestedTeam, byte[] masterTeam, string hash, string rankHash, byte[] coopTeam, bool isDetailedDisplay)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewCreateRoomAction(this, mode, group, maxPlayers, isPrivate, floorId, teamMode, staminaOption, suggestedTeam, masterTeam, hash, rankHash, coopTeam, isDetailedDisplay)))
		{
			return true;
		}
		LeaveRoom();
		Dictionary<string, object> props = new Dictionary<string, object>();
		props[_Key(MPWaitingRoom.RoomPropertyChange.GameMode)] = mode;
		props[_Key(MPWaitingRoom.RoomPropertyChange.PlayerCount)] = maxPlayers;
		props[_Key(MPWaitingRoom.RoomPropertyChange.IsPrivate)] = isPrivate;
		props[_Key(MPWaitingRoom.RoomPropertyChange.FloorId)] = floorId;
		props[_Key(MPWaitingRoom.RoomPropertyChange.TeamMode)] = teamMode;
		props[_Key(MPWaitingRoom.RoomPropertyChange.StaminaOption)] = staminaOption;
		props[_Key(MPWaitingRoom.RoomPropertyChange.SuggestedTeam)] = suggestedTeam;
		props[_Key(MPWaitingRoom.RoomPropertyChange.CoopTeam)] = new object[] { coopTeam, null };
		props[_Key(MPWaitingRoom.RoomPropertyChange.CoopPlayerSlot)] = new int[Mathf.Max(1, maxPlayers)];
		props[_Key(MPWaitingRoom.RoomPropertyChange.IsDetailedDisplay)] = isDetailedDisplay;
		props[_Key(MPWaitingRoom.RoomPropertyChange.GameLobbyId)] = 0;
		props[_Key(MPWaitingRoom.RoomPropertyChange.GamePlayId)] = 0;
		props[ROOM_MASTER_TEAM] = masterTeam;
		props[ROOM_GROUP] = group;
		props[ROOM_HASH] = hash ?? string.Empty;
		props[ROOM_RANK_HASH] = rankHash ?? string.Empty;
		props[ROOM_PLAYING] = false;
		_creating = props;
		return _SendCreate();
	}

	private bool _SendCreate()
	{
		string code = _NewCode();
		_creating[_Key(MPWaitingRoom.RoomPropertyChange.Code)] = code;
		bool isPrivate = (bool)_creating[_Key(MPWaitingRoom.RoomPropertyChange.IsPrivate)];
		int maxPlayers = (int)_creating[_Key(MPWaitingRoom.RoomPropertyChange.PlayerCount)];
		MPDebugger.Log("MPNetworkLayer::CreateRoom code " + code);
		return _client.OpCreateRoom(_RoomName(code), _creating, maxPlayers, !isPrivate, _ActorProps());
	}

	public bool JoinRoomWithRoomPid(string roomPid)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewJoinRoomWithRoomPidAction(this, roomPid)))
		{
			return true;
		}
		return _client.OpJoinRoom(roomPid, _ActorProps());
	}

	/// <summary>
	/// Joins the room with this code; gameLobbyId / gamePlayId above -1 must also match (a
	/// rejoin after a game). A failed join is reported to the lobby.
	/// </summary>
	public bool JoinRoomByCode(string code, int gameLobbyId, int gamePlayId)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewJoinRoomWithCode(this, code, gameLobbyId, gamePlayId)))
		{
			return true;
		}
		_joinCheck = new int[] { gameLobbyId, gamePlayId };
		return _client.OpJoinRoom(_RoomName(code), _ActorProps());
	}

	/// <summary>
	/// Joins a public room that is not playing and not full, of this mode, group, stamina option
	/// and hashes, with this floor (unless anyFloorId) and team mode (unless isRandomTeamMode).
	/// </summary>
	public bool JoinRandomRoom(MPGame.GameMode mode, int group, int maxPlayers, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId, string hash, string rankHash)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewJoinRandomRoomAction(this, mode, group, maxPlayers, floorId, teamMode, staminaOption, isRandomTeamMode, anyFloorId, hash, rankHash)))
		{
			return true;
		}
		// maxPlayers follows from the mode, which must match.
		Dictionary<string, object> expected = new Dictionary<string, object>();
		expected[_Key(MPWaitingRoom.RoomPropertyChange.GameMode)] = (byte)mode;
		expected[_Key(MPWaitingRoom.RoomPropertyChange.StaminaOption)] = (byte)staminaOption;
		expected[ROOM_GROUP] = group;
		expected[ROOM_HASH] = hash ?? string.Empty;
		expected[ROOM_RANK_HASH] = rankHash ?? string.Empty;
		expected[ROOM_PLAYING] = false;
		if (!anyFloorId)
		{
			expected[_Key(MPWaitingRoom.RoomPropertyChange.FloorId)] = floorId;
		}
		if (!isRandomTeamMode)
		{
			expected[_Key(MPWaitingRoom.RoomPropertyChange.TeamMode)] = (byte)teamMode;
		}
		return _client.OpJoinRandomRoom(expected, _ActorProps());
	}

	/// <summary>
	/// A random join first; when no room fits, a new public room (the action's second run).
	/// </summary>
	public bool CreateOrJoinRandomRoom(MPGame.GameMode mode, int group, int maxPlayers, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId, byte[] suggestedTeam, byte[] masterTeam, string hash, string rankHash, byte[] coopTeam)
	{
		_createOrJoin = MPNetworkAction.NewCreateOrJoinRandomRoom(this, mode, group, maxPlayers, floorId, teamMode, staminaOption, isRandomTeamMode, anyFloorId, suggestedTeam, masterTeam, hash, rankHash, coopTeam);
		_createOrJoin.Execute();
		return true;
	}

	public bool LeaveRoom()
	{
		if (_roomName == null)
		{
			return false;
		}
		_client.OpLeaveRoom();
		_ClearRoom();
		return true;
	}

	/// <summary>
	/// Asks the server where these players are; the lobby's room list is replaced with their rooms.
	/// </summary>
	public void FetchFriend(ref string[] friendPids)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewFetchFriendAction(this, ref friendPids)))
		{
			return;
		}
		_client.OpFindFriends(friendPids ?? new string[0]);
	}

	/// <summary>
	/// The room's game starts; the first member to enter it tells the others.
	/// </summary>
	public void EnterGamePlay()
	{
		if (_roomName != null && !_Get<bool>(_roomProps, ROOM_PLAYING))
		{
			_SetRoomProps(ROOM_PLAYING, true);
			_client.OpRaiseEvent(EVENT_START_GAMEPLAY, null, null, false, false);
		}
	}

	public void ExitGamePlay()
	{
		if (_roomName != null)
		{
			_SetRoomProps(ROOM_PLAYING, false);
		}
	}

	/// <summary>
	/// Only the master may kick; the kicked client is told (with the message) and leaves.
	/// </summary>
	public bool KickPlayerByActorId(int actorId, string message)
	{
		if (_roomName == null || _masterActorId != _localActorId || actorId == _localActorId || !_actors.ContainsKey(actorId))
		{
			return false;
		}
		return _client.OpRaiseEvent(EVENT_KICKED, message ?? string.Empty, new int[] { actorId }, false, false);
	}

	// ------------------------------------------------------------------------------------------
	// Properties and messages

	/// <summary>
	/// Sets a property of the local player; every member (this one too) receives the change.
	/// </summary>
	public void SetPlayerProperty(string key, byte value)
	{
		if (_roomName == null)
		{
			return;
		}
		Dictionary<string, object> props = new Dictionary<string, object>();
		props[key] = value;
		_client.OpSetActorProperties(props);
	}

	/// <summary>
	/// Sets a property of the room (change is a MPWaitingRoom.RoomPropertyChange bit); the
	/// other members receive it.
	/// </summary>
	public void SetRoomProperty(int change, object value)
	{
		if (_roomName == null)
		{
			return;
		}
		_SetRoomProps(_Key((MPWaitingRoom.RoomPropertyChange)change), value);
	}

	private void _SetRoomProps(string key, object value)
	{
		_roomProps[key] = value;
		Dictionary<string, object> props = new Dictionary<string, object>();
		props[key] = value;
		_client.OpSetRoomProperties(props);
	}

	/// <summary>
	/// Sends a game message to the other members of the room. content is sent as bytes: a byte
	/// array as it is, an int as its 4 bytes, a string as UTF-8, null as no bytes. A cached message
	/// also reaches members who join later.
	/// </summary>
	public void SendMessage(int eventCode, object content, bool reliable, bool toOthers, bool cached)
	{
		if (_roomName == null)
		{
			return;
		}
		// Every message goes reliably (the connection is one ordered stream).
		_client.OpRaiseEvent((byte)eventCode, ToBytes(content), null, !toOthers, cached);
	}

	public static byte[] ToBytes(object content)
	{
		if (content == null)
		{
			return new byte[0];
		}
		if (content is byte[])
		{
			return (byte[])content;
		}
		if (content is int)
		{
			return BitConverter.GetBytes((int)content);
		}
		if (content is byte)
		{
			return BitConverter.GetBytes((int)(byte)content);
		}
		return Encoding.UTF8.GetBytes(content.ToString());
	}

	// ------------------------------------------------------------------------------------------
	// The server's answers and events

	private static T _Get<T>(Dictionary<string, object> props, string key)
	{
		object value;
		return props != null && props.TryGetValue(key, out value) && value is T ? (T)value : default(T);
	}

	/// <summary>
	/// The local player's profile as the other members see it.
	/// </summary>
	private Dictionary<string, object> _ActorProps()
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		MPPlayer self = _lobbyLogic != null ? _lobbyLogic.mainPlayer : null;
		if (self != null)
		{
			props["pid"] = self.Pid;
			props["name"] = self.name;
			props["icon"] = self.iconUrl;
			props["token"] = self.token;
			props["level"] = self.level;
			props["monster"] = new int[] { self.monsterID, self.monsterLevel, self.monsterRefineLevel, self.monsterSkillLevel, self.monsterSkinId };
			props["team"] = self.teamAsByteArray;
		}
		return props;
	}

	private MPRoomPlayer _RoomPlayer(PhotonActor actor)
	{
		MPRoomPlayer player = new MPRoomPlayer();
		Dictionary<string, object> props = actor.props;
		player.actorId = actor.actorNr;
		player.pid = _Get<string>(props, "pid") ?? actor.userId;
		player.name = _Get<string>(props, "name") ?? string.Empty;
		player.iconUrl = _Get<string>(props, "icon") ?? string.Empty;
		player.token = _Get<string>(props, "token") ?? string.Empty;
		player.level = _Get<int>(props, "level");
		int[] monster = _Get<int[]>(props, "monster") ?? new int[5];
		player.monsterID = monster[0];
		player.monsterLevel = monster[1];
		player.monsterRefineLevel = monster[2];
		player.monsterSkillLevel = monster[3];
		player.monsterSkinId = monster[4];
		player.SetTeam(_Get<byte[]>(props, "team"));
		player.isLocal = actor.actorNr == _localActorId;
		player.isMasterClient = actor.actorNr == _masterActorId;
		if (props.ContainsKey(PROPERTY_STATUS))
		{
			player.playerStatusDetails = (MPGame.PlayerStatus)_Get<byte>(props, PROPERTY_STATUS);
			player.isReady = player.playerStatusDetails == MPGame.PlayerStatus.IsReady;
		}
		player.handicapMode = (MPGame.HandicapMode)_Get<byte>(props, PROPERTY_HANDICAP);
		player.coopPlayerIndex = _Get<byte>(props, PROPERTY_COOP_INDEX);
		return player;
	}

	private void _ClearRoom()
	{
		_roomName = null;
		_localActorId = 0;
		_masterActorId = 0;
		_roomProps = new Dictionary<string, object>();
		_actors.Clear();
	}

	/// <summary>
	/// In a room: its setting and members become this client's waiting room. A join by code whose
	/// ids don't match is left again and reported as failed.
	/// </summary>
	private void _OnJoinedRoom(PhotonRoom room)
	{
		int[] check = _joinCheck;
		bool created = _creating != null;
		_joinCheck = null;
		_creating = null;
		_createOrJoin = null;
		_roomName = room.name;
		_localActorId = room.localActorNr;
		_masterActorId = room.masterActorNr;
		_roomProps = room.props;
		_actors.Clear();
		foreach (PhotonActor actor in room.actors)
		{
			_actors[actor.actorNr] = actor;
		}
		if (check != null && ((check[0] > -1 && _Get<int>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.GameLobbyId)) != check[0])
			|| (check[1] > -1 && _Get<int>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.GamePlayId)) != check[1])))
		{
			LeaveRoom();
			if (_lobbyLogic != null)
			{
				_lobbyLogic.OnJoinRoomWithCodeFailed();
			}
			return;
		}
		MPDebugger.Log("MPNetworkLayer::Joined " + _roomName + " as actor " + _localActorId);
		if (created && _lobbyLogic != null)
		{
			_lobbyLogic.OnCreatedRoom();
		}

		MPWaitingRoom.Snapshot snapshot = new MPWaitingRoom.Snapshot();
		snapshot.roomPid = _roomName;
		snapshot.code = _Get<string>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.Code)) ?? string.Empty;
		snapshot.masterActorId = _masterActorId;
		snapshot.localActorId = _localActorId;
		snapshot.isPrivate = _Get<bool>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.IsPrivate));
		snapshot.gameMode = (MPGame.GameMode)_Get<byte>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.GameMode));
		snapshot.maxPlayers = _Get<int>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.PlayerCount));
		snapshot.floorId = _Get<int>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.FloorId));
		snapshot.teamMode = (MPGame.TeamMode)_Get<byte>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.TeamMode));
		snapshot.staminaOption = (MPGame.StaminaOption)_Get<byte>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.StaminaOption));
		snapshot.isDetailedDisplay = _Get<bool>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.IsDetailedDisplay));
		snapshot.suggestedTeam = _Get<byte[]>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.SuggestedTeam));
		snapshot.masterTeam = _Get<byte[]>(_roomProps, ROOM_MASTER_TEAM);
		object[] coop = _Get<object[]>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.CoopTeam)) ?? new object[2];
		snapshot.coopTeam = coop[0] as byte[];
		snapshot.coopHelper = coop[1] as byte[];
		snapshot.gameLobbyId = _Get<int>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.GameLobbyId));
		snapshot.gamePlayId = _Get<int>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.GamePlayId));
		// The co-op positions: each member in joining order takes the first free one, as every
		// waiting room does when a member joins.
		int[] slots = (int[])(_Get<int[]>(_roomProps, _Key(MPWaitingRoom.RoomPropertyChange.CoopPlayerSlot)) ?? new int[0]).Clone();
		foreach (PhotonActor actor in room.actors)
		{
			int free = Array.IndexOf(slots, 0);
			if (Array.IndexOf(slots, actor.actorNr) < 0 && free >= 0)
			{
				slots[free] = actor.actorNr;
			}
			snapshot.players.Add(_RoomPlayer(actor));
		}
		snapshot.coopPlayerSlot = slots;

		MPWaitingRoom waitingRoom = new MPWaitingRoom();
		waitingRoom.Attach(this, snapshot);
		if (_lobbyLogic != null)
		{
			_lobbyLogic.OnJoinedWaitingRoom(waitingRoom);
		}
	}

	private void _OnOperationFailed(string operation, string message)
	{
		MPDebugger.Log("MPNetworkLayer::" + operation + " failed: " + message);
		if (operation == "create" && _creating != null)
		{
			_SendCreate();
		}
		else if (operation == "join" && _joinCheck != null)
		{
			_joinCheck = null;
			if (_lobbyLogic != null)
			{
				_lobbyLogic.OnJoinRoomWithCodeFailed();
			}
		}
		else if (operation == "random" && _createOrJoin != null)
		{
			_createOrJoin.Execute();
		}
	}

	private void _OnActorJoined(PhotonActor actor)
	{
		if (_roomName == null)
		{
			return;
		}
		_actors[actor.actorNr] = actor;
		Dispatch(EVENT_PLAYER_JOINED, _RoomPlayer(actor), actor.actorNr);
	}

	private void _OnActorLeft(int actorId, int masterActorId)
	{
		if (_roomName == null)
		{
			return;
		}
		_actors.Remove(actorId);
		Dispatch(EVENT_PLAYER_LEFT, actorId, actorId);
		if (masterActorId != _masterActorId)
		{
			_masterActorId = masterActorId;
			Dispatch(EVENT_MASTER_SWITCHED, masterActorId, actorId);
		}
	}

	private void _OnRoomPropertiesChanged(Dictionary<string, object> props, int senderId)
	{
		foreach (KeyValuePair<string, object> pair in props)
		{
			_roomProps[pair.Key] = pair.Value;
			int change;
			if (int.TryParse(pair.Key, out change))
			{
				Dispatch(EVENT_ROOM_PROPERTY, new object[] { change, pair.Value }, senderId);
			}
		}
	}

	private void _OnActorPropertiesChanged(int actorId, Dictionary<string, object> props)
	{
		PhotonActor actor;
		if (_actors.TryGetValue(actorId, out actor))
		{
			foreach (KeyValuePair<string, object> pair in props)
			{
				actor.props[pair.Key] = pair.Value;
				Dispatch(EVENT_PLAYER_PROPERTY, new object[] { actorId, pair.Key, pair.Value }, actorId);
			}
		}
	}

	private void _OnEvent(byte eventCode, object content, int senderId)
	{
		Dispatch(eventCode, content, senderId);
		if (eventCode == EVENT_KICKED)
		{
			LeaveRoom();
		}
	}

	/// <summary>
	/// Where the friends are: the lobby's room list becomes their rooms.
	/// </summary>
	private void _OnFriendList(object[] friends)
	{
		if (_lobbyLogic == null)
		{
			return;
		}
		_lobbyLogic.ResetRooms();
		foreach (object[] friend in friends)
		{
			if (string.IsNullOrEmpty((string)friend[1]))
			{
				continue;
			}
			Dictionary<string, object> props = (Dictionary<string, object>)friend[2];
			MPRoomInfo info = MPRoomInfo.ParseToInfo((string)friend[1]);
			info.gameMode = (MPGame.GameMode)_Get<byte>(props, _Key(MPWaitingRoom.RoomPropertyChange.GameMode));
			info.isPlaying = _Get<bool>(props, ROOM_PLAYING);
			info.isPrivate = _Get<bool>(props, _Key(MPWaitingRoom.RoomPropertyChange.IsPrivate));
			info.playerPid = (string)friend[0];
			_lobbyLogic.AddRoom(info);
		}
	}
}
