using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The lobby's network side: rooms, their members, room and player properties and messages
/// between the members. There is no multiplayer server here, so the rooms live in one
/// in-process hub (Hub) that every MPNetworkLayer of this program joins; each client sees its room
/// through an MPWaitingRoom that receives the hub's events (IMPNetworkEventListener). Requests
/// made before Connect are queued (MPNetworkAction) and run on Connect.
/// </summary>
public class MPNetworkLayer
{
	// Event codes the hub uses for room changes (the game's messages use MPGame.Msg, below 200).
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

	private readonly GameObject _parent;
	private MPLobbyLogicInternal _lobbyLogic;
	private bool _isConnected;
	private readonly List<IMPNetworkEventListener> _listeners = new List<IMPNetworkEventListener>();
	private readonly Queue<MPNetworkAction> _pendingActions = new Queue<MPNetworkAction>();
	private Hub.Room _room;
	private int _localActorId;

	public string roomNamePrefix = string.Empty;

	public MPNetworkLayer(GameObject parent)
	{
		_parent = parent;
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
		_room = null;
		_localActorId = 0;
	}

	// ------------------------------------------------------------------------------------------
	// Connection

	/// <summary>
	/// Joins the hub, runs the requests queued before, and reports the lobby state.
	/// </summary>
	public void Connect()
	{
		if (_isConnected)
		{
			return;
		}
		_isConnected = true;
		MPDebugger.Log("MPNetworkLayer::Connect");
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
		_LeaveHubRoom();
		_pendingActions.Clear();
		_isConnected = false;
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
	/// Hands a hub event to the registered listeners until one takes it.
	/// </summary>
	internal void Dispatch(byte eventCode, object content, int senderId)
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

	public bool CreateRoom(MPGame.GameMode mode, int group, int maxPlayers, bool isPrivate, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, byte[] suggestedTeam, byte[] masterTeam, string hash, string rankHash, byte[] coopTeam, bool isDetailedDisplay)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewCreateRoomAction(this, mode, group, maxPlayers, isPrivate, floorId, teamMode, staminaOption, suggestedTeam, masterTeam, hash, rankHash, coopTeam, isDetailedDisplay)))
		{
			return true;
		}
		_LeaveHubRoom();
		Hub.Room room = Hub.CreateRoom(roomNamePrefix);
		room.gameMode = mode;
		room.group = group;
		room.maxPlayers = maxPlayers;
		room.isPrivate = isPrivate;
		room.floorId = floorId;
		room.teamMode = teamMode;
		room.staminaOption = staminaOption;
		room.suggestedTeam = suggestedTeam;
		room.masterTeam = masterTeam;
		room.coopTeam = coopTeam;
		room.hash = hash;
		room.rankHash = rankHash;
		room.isDetailedDisplay = isDetailedDisplay;
		room.coopPlayerSlot = new int[Mathf.Max(1, maxPlayers)];
		MPDebugger.Log("MPNetworkLayer::CreateRoom " + room.roomPid + " code " + room.code);
		if (_lobbyLogic != null)
		{
			_lobbyLogic.OnCreatedRoom();
		}
		return _EnterHubRoom(room);
	}

	public bool JoinRoomWithRoomPid(string roomPid)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewJoinRoomWithRoomPidAction(this, roomPid)))
		{
			return true;
		}
		Hub.Room room = Hub.FindByPid(roomPid);
		if (room == null || room.isFull)
		{
			return false;
		}
		return _EnterHubRoom(room);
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
		Hub.Room room = Hub.FindByCode(code);
		if (room == null || room.isFull
			|| (gameLobbyId > -1 && room.gameLobbyId != gameLobbyId)
			|| (gamePlayId > -1 && room.gamePlayId != gamePlayId))
		{
			if (_lobbyLogic != null)
			{
				_lobbyLogic.OnJoinRoomWithCodeFailed();
			}
			return false;
		}
		return _EnterHubRoom(room);
	}

	/// <summary>
	/// Joins a public room that is not playing and not full, of this mode and group, with this
	/// floor (unless anyFloorId) and team mode (unless isRandomTeamMode).
	/// </summary>
	public bool JoinRandomRoom(MPGame.GameMode mode, int group, int maxPlayers, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId, string hash, string rankHash)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewJoinRandomRoomAction(this, mode, group, maxPlayers, floorId, teamMode, staminaOption, isRandomTeamMode, anyFloorId, hash, rankHash)))
		{
			return true;
		}
		Hub.Room room = Hub.FindRandom(r => !r.isPrivate && !r.isPlaying && !r.isFull && r.gameMode == mode && r.group == group
			&& r.staminaOption == staminaOption
			&& (anyFloorId || r.floorId == floorId)
			&& (isRandomTeamMode || r.teamMode == teamMode));
		if (room == null)
		{
			return false;
		}
		return _EnterHubRoom(room);
	}

	/// <summary>
	/// A random join first; when no room fits, a new public room.
	/// </summary>
	public bool CreateOrJoinRandomRoom(MPGame.GameMode mode, int group, int maxPlayers, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId, byte[] suggestedTeam, byte[] masterTeam, string hash, string rankHash, byte[] coopTeam)
	{
		MPNetworkAction action = MPNetworkAction.NewCreateOrJoinRandomRoom(this, mode, group, maxPlayers, floorId, teamMode, staminaOption, isRandomTeamMode, anyFloorId, suggestedTeam, masterTeam, hash, rankHash, coopTeam);
		if (!_isConnected)
		{
			Connect();
		}
		action.Execute();
		if (_room == null)
		{
			action.Execute();
		}
		return _room != null;
	}

	public bool LeaveRoom()
	{
		if (_room == null)
		{
			return false;
		}
		_LeaveHubRoom();
		return true;
	}

	/// <summary>
	/// Asks the hub for the open rooms whose master is one of these players; the lobby's room
	/// list is replaced with them.
	/// </summary>
	public void FetchFriend(ref string[] friendPids)
	{
		if (_QueueUntilConnected(MPNetworkAction.NewFetchFriendAction(this, ref friendPids)))
		{
			return;
		}
		if (_lobbyLogic == null)
		{
			return;
		}
		_lobbyLogic.ResetRooms();
		HashSet<string> pids = new HashSet<string>(friendPids ?? new string[0]);
		foreach (Hub.Room room in Hub.rooms)
		{
			Hub.Member master = room.master;
			if (master == null || !pids.Contains(master.pid))
			{
				continue;
			}
			MPRoomInfo info = MPRoomInfo.ParseToInfo(room.roomPid);
			info.gameMode = room.gameMode;
			info.isPlaying = room.isPlaying;
			info.isPrivate = room.isPrivate;
			info.playerPid = master.pid;
			_lobbyLogic.AddRoom(info);
		}
		_lobbyLogic.OnUpdatedFriendList();
	}

	/// <summary>
	/// The room's game starts; the first member to enter it tells the others.
	/// </summary>
	public void EnterGamePlay()
	{
		if (_room != null && !_room.isPlaying)
		{
			_room.isPlaying = true;
			_room.Broadcast(EVENT_START_GAMEPLAY, null, _localActorId, false);
		}
	}

	public void ExitGamePlay()
	{
		if (_room != null)
		{
			_room.isPlaying = false;
		}
	}

	/// <summary>
	/// Only the master may kick; the kicked client is told (with the message) and leaves.
	/// </summary>
	public bool KickPlayerByActorId(int actorId, string message)
	{
		if (_room == null || _room.masterActorId != _localActorId || actorId == _localActorId)
		{
			return false;
		}
		Hub.Member member = _room.Find(actorId);
		if (member == null)
		{
			return false;
		}
		member.layer.Dispatch(EVENT_KICKED, message ?? string.Empty, _localActorId);
		member.layer._LeaveHubRoom();
		return true;
	}

	// ------------------------------------------------------------------------------------------
	// Properties and messages

	/// <summary>
	/// Sets a property of the local player; every member (this one too) receives the change.
	/// </summary>
	public void SetPlayerProperty(string key, byte value)
	{
		if (_room == null)
		{
			return;
		}
		Hub.Member self = _room.Find(_localActorId);
		if (self != null)
		{
			self.properties[key] = value;
		}
		_room.Broadcast(EVENT_PLAYER_PROPERTY, new object[] { _localActorId, key, value }, _localActorId, true);
	}

	/// <summary>
	/// Sets a property of the room (change is a MPWaitingRoom.RoomPropertyChange bit); the
	/// other members receive it.
	/// </summary>
	public void SetRoomProperty(int change, object value)
	{
		if (_room == null)
		{
			return;
		}
		_room.Apply(change, value);
		_room.Broadcast(EVENT_ROOM_PROPERTY, new object[] { change, value }, _localActorId, false);
	}

	/// <summary>
	/// Sends a game message to the other members of the room. content is sent as bytes: a byte
	/// array as it is, an int as its 4 bytes, a string as UTF-8, null as no bytes. A cached message
	/// also reaches members who join later.
	/// </summary>
	public void SendMessage(int eventCode, object content, bool reliable, bool toOthers, bool cached)
	{
		if (_room == null)
		{
			return;
		}
		byte[] bytes = ToBytes(content);
		if (cached)
		{
			_room.cachedEvents.Add(new KeyValuePair<byte, byte[]>((byte)eventCode, bytes));
		}
		_room.Broadcast((byte)eventCode, bytes, _localActorId, !toOthers);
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
	// Hub room membership

	private bool _EnterHubRoom(Hub.Room room)
	{
		MPPlayer self = _lobbyLogic != null ? _lobbyLogic.mainPlayer : null;
		Hub.Member member = room.Add(this, self);
		_room = room;
		_localActorId = member.actorId;

		MPWaitingRoom waitingRoom = new MPWaitingRoom();
		waitingRoom.Attach(this, room.Snapshot(_localActorId));

		room.Broadcast(EVENT_PLAYER_JOINED, member.ToRoomPlayer(false, room.masterActorId), _localActorId, false);
		MPDebugger.Log("MPNetworkLayer::Joined " + room.roomPid + " as actor " + _localActorId);
		if (_lobbyLogic != null)
		{
			_lobbyLogic.OnJoinedWaitingRoom(waitingRoom);
		}
		foreach (KeyValuePair<byte, byte[]> cached in room.cachedEvents)
		{
			Dispatch(cached.Key, cached.Value, room.masterActorId);
		}
		return true;
	}

	private void _LeaveHubRoom()
	{
		Hub.Room room = _room;
		if (room == null)
		{
			return;
		}
		int actorId = _localActorId;
		_room = null;
		_localActorId = 0;
		int oldMaster = room.masterActorId;
		room.Remove(actorId);
		room.Broadcast(EVENT_PLAYER_LEFT, actorId, actorId, false);
		if (room.members.Count > 0 && room.masterActorId != oldMaster)
		{
			room.Broadcast(EVENT_MASTER_SWITCHED, room.masterActorId, actorId, false);
		}
		if (room.members.Count == 0)
		{
			Hub.rooms.Remove(room);
		}
	}

	/// <summary>
	/// The rooms every client of this program shares.
	/// </summary>
	internal static class Hub
	{
		public static readonly List<Room> rooms = new List<Room>();
		private static int _nextRoomNumber = 1;
		private static readonly System.Random _random = new System.Random();

		public static Room CreateRoom(string prefix)
		{
			Room room = new Room();
			room.roomPid = (string.IsNullOrEmpty(prefix) ? "ROOM" : prefix) + "#" + _nextRoomNumber++;
			string code;
			do
			{
				code = _random.Next(0, 1000000).ToString("D6");
			}
			while (FindByCode(code) != null);
			room.code = code;
			rooms.Add(room);
			return room;
		}

		public static Room FindByPid(string roomPid)
		{
			return rooms.FirstOrDefault(r => r.roomPid == roomPid);
		}

		public static Room FindByCode(string code)
		{
			return rooms.FirstOrDefault(r => r.code == code);
		}

		public static Room FindRandom(Func<Room, bool> fits)
		{
			List<Room> found = rooms.Where(fits).ToList();
			return found.Count > 0 ? found[_random.Next(found.Count)] : null;
		}

		public class Member
		{
			public int actorId;
			public MPNetworkLayer layer;
			public string pid = string.Empty;
			public string name = string.Empty;
			public string iconUrl = string.Empty;
			public string token = string.Empty;
			public int level;
			public int monsterID;
			public int monsterLevel;
			public int monsterRefineLevel;
			public int monsterSkillLevel;
			public int monsterSkinId;
			public byte[] team;
			public readonly Dictionary<string, byte> properties = new Dictionary<string, byte>();

			public MPRoomPlayer ToRoomPlayer(bool isLocal, int masterActorId)
			{
				MPRoomPlayer player = new MPRoomPlayer();
				player.actorId = actorId;
				player.pid = pid;
				player.name = name;
				player.iconUrl = iconUrl;
				player.token = token;
				player.level = level;
				player.monsterID = monsterID;
				player.monsterLevel = monsterLevel;
				player.monsterRefineLevel = monsterRefineLevel;
				player.monsterSkillLevel = monsterSkillLevel;
				player.monsterSkinId = monsterSkinId;
				player.SetTeam(team);
				player.isLocal = isLocal;
				player.isMasterClient = actorId == masterActorId;
				byte value;
				if (properties.TryGetValue(PROPERTY_STATUS, out value))
				{
					player.playerStatusDetails = (MPGame.PlayerStatus)value;
					player.isReady = player.playerStatusDetails == MPGame.PlayerStatus.IsReady;
				}
				if (properties.TryGetValue(PROPERTY_HANDICAP, out value))
				{
					player.handicapMode = (MPGame.HandicapMode)value;
				}
				if (properties.TryGetValue(PROPERTY_COOP_INDEX, out value))
				{
					player.coopPlayerIndex = value;
				}
				return player;
			}
		}

		public class Room
		{
			public string roomPid = string.Empty;
			public string code = string.Empty;
			public int masterActorId;
			public int nextActorId = 1;
			public bool isPlaying;
			public bool isPrivate;
			public MPGame.GameMode gameMode;
			public int group;
			public int maxPlayers;
			public int floorId;
			public MPGame.TeamMode teamMode;
			public MPGame.StaminaOption staminaOption = MPGame.StaminaOption.Normal;
			public bool isDetailedDisplay;
			public byte[] suggestedTeam;
			public byte[] masterTeam;
			public byte[] coopTeam;
			public byte[] coopHelper;
			public int[] coopPlayerSlot = new int[0];
			public int gameLobbyId;
			public int gamePlayId;
			public byte[] floorData;
			public string hash = string.Empty;
			public string rankHash = string.Empty;
			public readonly List<Member> members = new List<Member>();
			public readonly List<KeyValuePair<byte, byte[]>> cachedEvents = new List<KeyValuePair<byte, byte[]>>();

			public bool isFull
			{
				get { return maxPlayers > 0 && members.Count >= maxPlayers; }
			}

			public Member master
			{
				get { return Find(masterActorId); }
			}

			public Member Find(int actorId)
			{
				return members.FirstOrDefault(m => m.actorId == actorId);
			}

			public Member Add(MPNetworkLayer layer, MPPlayer profile)
			{
				Member member = new Member();
				member.actorId = nextActorId++;
				member.layer = layer;
				if (profile != null)
				{
					member.pid = profile.Pid;
					member.name = profile.name;
					member.iconUrl = profile.iconUrl;
					member.token = profile.token;
					member.level = profile.level;
					member.monsterID = profile.monsterID;
					member.monsterLevel = profile.monsterLevel;
					member.monsterRefineLevel = profile.monsterRefineLevel;
					member.monsterSkillLevel = profile.monsterSkillLevel;
					member.monsterSkinId = profile.monsterSkinId;
					member.team = profile.teamAsByteArray;
				}
				members.Add(member);
				if (members.Count == 1)
				{
					masterActorId = member.actorId;
				}
				// The first free co-op position goes to the new member.
				for (int i = 0; i < coopPlayerSlot.Length; i++)
				{
					if (coopPlayerSlot[i] == 0)
					{
						coopPlayerSlot[i] = member.actorId;
						break;
					}
				}
				return member;
			}

			/// <summary>
			/// A member leaves; the master role passes to the longest-present member.
			/// </summary>
			public void Remove(int actorId)
			{
				members.RemoveAll(m => m.actorId == actorId);
				for (int i = 0; i < coopPlayerSlot.Length; i++)
				{
					if (coopPlayerSlot[i] == actorId)
					{
						coopPlayerSlot[i] = 0;
					}
				}
				if (masterActorId == actorId)
				{
					masterActorId = members.Count > 0 ? members[0].actorId : 0;
				}
			}

			public void Apply(int change, object value)
			{
				switch ((MPWaitingRoom.RoomPropertyChange)change)
				{
				case MPWaitingRoom.RoomPropertyChange.PlayerCount: maxPlayers = (int)value; break;
				case MPWaitingRoom.RoomPropertyChange.TeamMode: teamMode = (MPGame.TeamMode)value; break;
				case MPWaitingRoom.RoomPropertyChange.FloorId: floorId = (int)value; break;
				case MPWaitingRoom.RoomPropertyChange.GameMode: gameMode = (MPGame.GameMode)value; break;
				case MPWaitingRoom.RoomPropertyChange.StaminaOption: staminaOption = (MPGame.StaminaOption)value; break;
				case MPWaitingRoom.RoomPropertyChange.IsPrivate: isPrivate = (bool)value; break;
				case MPWaitingRoom.RoomPropertyChange.SuggestedTeam: suggestedTeam = (byte[])value; break;
				case MPWaitingRoom.RoomPropertyChange.CoopTeam:
					object[] pair = (object[])value;
					coopTeam = (byte[])pair[0];
					coopHelper = (byte[])pair[1];
					break;
				case MPWaitingRoom.RoomPropertyChange.CoopPlayerSlot: coopPlayerSlot = (int[])value; break;
				case MPWaitingRoom.RoomPropertyChange.GameLobbyId: gameLobbyId = (int)value; break;
				case MPWaitingRoom.RoomPropertyChange.GamePlayId: gamePlayId = (int)value; break;
				case MPWaitingRoom.RoomPropertyChange.FloorData: floorData = (byte[])value; break;
				}
			}

			public void Broadcast(byte eventCode, object content, int senderId, bool includeSender)
			{
				foreach (Member member in members.ToArray())
				{
					if (!includeSender && member.actorId == senderId)
					{
						continue;
					}
					member.layer.Dispatch(eventCode, content, senderId);
				}
			}

			/// <summary>
			/// The room as the client with this actor sees it on joining.
			/// </summary>
			public MPWaitingRoom.Snapshot Snapshot(int localActorId)
			{
				MPWaitingRoom.Snapshot snapshot = new MPWaitingRoom.Snapshot();
				snapshot.roomPid = roomPid;
				snapshot.code = code;
				snapshot.masterActorId = masterActorId;
				snapshot.localActorId = localActorId;
				snapshot.isPrivate = isPrivate;
				snapshot.gameMode = gameMode;
				snapshot.maxPlayers = maxPlayers;
				snapshot.floorId = floorId;
				snapshot.teamMode = teamMode;
				snapshot.staminaOption = staminaOption;
				snapshot.isDetailedDisplay = isDetailedDisplay;
				snapshot.suggestedTeam = suggestedTeam;
				snapshot.masterTeam = masterTeam;
				snapshot.coopTeam = coopTeam;
				snapshot.coopHelper = coopHelper;
				snapshot.coopPlayerSlot = (int[])coopPlayerSlot.Clone();
				snapshot.gameLobbyId = gameLobbyId;
				snapshot.gamePlayId = gamePlayId;
				foreach (Member member in members)
				{
					snapshot.players.Add(member.ToRoomPlayer(member.actorId == localActorId, masterActorId));
				}
				return snapshot;
			}
		}
	}
}
