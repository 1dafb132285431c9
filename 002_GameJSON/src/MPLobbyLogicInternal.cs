/*
 * Sits between the lobby-facing logic object and the network layer. It keeps a list of known
 * players (the local one plus friends and guild members) and a list of rooms, turns lobby and
 * in-game actions into network-layer calls, and relays network events back to the logic object.
 * The constructor creates the network layer and binds itself to it, and Initialize must then add
 * the local player before mainPlayer can return it. Most game-message senders send only while a
 * waiting room is set. The last constructed instance is kept in a static field for global lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MPLobbyLogicInternal {

	// 用於記錄是否已完成了 Init cycle
	bool _isInited;

	// MPNetworkLayer
	MPNetworkLayer _networkLayer;
	
	// MPLobbyLogic
	MPLobbyLogic _logic;
	
	// MPWaitingRoom
	MPWaitingRoom _waitingRoom;
	
	// 記錄自己在 Lobby 內的 Player 資料
	List<MPPlayer> _players = new List<MPPlayer>();
	
	// 記錄在 Lobby 內的其它房間資料
	List<MPRoomInfo> _roomInfos = new List<MPRoomInfo>(10);
	
	// 記錄目前存在的實體
	static MPLobbyLogicInternal _existingInstance;

	/// <summary>
	/// Order matters here: the layer is initialised, then bound to this object, and Reset runs last
	/// so both lists start empty and the next Initialize call is accepted. Each construction
	/// replaces the static instance.
	/// </summary>
	public MPLobbyLogicInternal(GameObject parent)
	{
		// 記錄自己的實體
		_existingInstance = this;

		// 建立網路層
		MPNetworkLayer layer = new MPNetworkLayer(parent);
		layer.Init();
		
		// 註冊網路監聽
		Init(ref layer);
		
		// 預設值
		Reset();
	}
		
	public MPLobbyLogic logic {
		get { return _logic; }
		set { _logic = value;  }
	}

	public MPWaitingRoom waitingRoom {
		get { return _waitingRoom; }
		set { _waitingRoom = value; }
	}
	
	/// <summary>
	/// Returns the most recently constructed instance, or null if none has been built.
	/// </summary>
	public static MPLobbyLogicInternal GetExistInstance()
	{
		return _existingInstance;
	}

	// 初始化: 併入 Network Layer 具有的功能
	public void Init(ref MPNetworkLayer layer)
	{
		_networkLayer = layer;
		// Gives the network layer a back-reference to this object so it can call back into it.
		_networkLayer.lobbyLogic = this;
	}
	
	// 產品的預設值
	public void Reset()
	{
		// Replaces both lists rather than clearing them and clears the init flag. After Reset,
		// which Disconnect also runs, Initialize accepts a new local player again.
		_players = new List<MPPlayer>();
		_roomInfos = new List<MPRoomInfo>(10);
		_isInited = false;
	}
	
	#region Player

	public void Initialize(string playerUID, string playerName, string playerIconUrl, int level, int score, int winCount, int group, int monsterID, int monsterLevel, int monsterRefineLevel, int monsterSkillLevel, int monsterSkinId, string token, byte[] playerTeam, int apiVersion, int revision, string hash, string rankHash, string roomNamePrefix)
	{
		// Repeated calls are ignored until Reset clears the flag, so the first set of values wins.
		if (_isInited)
			return;

		// 初始化自己, 暫時
		MPPlayer player = new MPPlayer();
		player.Uid = playerUID;
		player.name = playerName;
		player.iconUrl = playerIconUrl;
		player.level = level;
		player.isSelf = true;
		player.token = token;
		player.winCount = winCount;
		player.group = group;
		player.score = score;
		player.monsterID = monsterID;
		player.monsterLevel = monsterLevel;
		player.monsterRefineLevel = monsterRefineLevel;
		player.monsterSkillLevel = monsterSkillLevel;
		player.monsterSkinId = monsterSkinId;
		player.teamAsByteArray = playerTeam;
		player.apiVersion = apiVersion;
		player.revision = revision;
		player.hash = hash;
		player.rankHash = rankHash;
		
		// AddPlayer skips a UID that is already listed, so the self record is only stored when no
		// entry with this UID exists yet.
		AddPlayer(player);
		
		// The room-name prefix is handed to the network layer rather than kept here.
		_networkLayer.roomNamePrefix = roomNamePrefix;
		
		// 初始化已經完成
		_isInited = true;
	}
	
	/// <summary>
	/// Linear scan for the first entry flagged isSelf; null until Initialize has stored one.
	/// </summary>
	public MPPlayer mainPlayer {
		get {
			foreach (MPPlayer player in _players) {
				if (player.isSelf)
					return player;
			}
			return null;
		}
	}
	
	public void AddPlayer(MPPlayer player)
	{
		// 先查詢是否存在
		bool exist = false;
		// Duplicates are detected by UID only: the object already stored is kept and the new one
		// is dropped, not merged.
		foreach (MPPlayer p in _players)
		{
			if (p.Uid.Equals(player.Uid))
			{
				exist = true;
			}
		}
		
		if (!exist)
		{
			_players.Add(player);
		}
	}
	
	public MPPlayer GetPlayer(string uid)
	{
		foreach (MPPlayer player in _players)
		{
			if (player.Uid.Equals(uid))
			{
				return player;
			}
		}
		return null;
	}
	
	public MPPlayer GetPlayerWithPid(string pid)
	{
		foreach (MPPlayer player in _players)
		{
			if (player.Pid.Equals(pid))
			{
				return player;
			}
		
		}
		return null;
	}
	
	public void RemovePlayer(string uid)
	{
		// Decrementing i after RemoveAt re-examines the element that shifted into slot i, so every
		// entry with this UID is removed, not only the first.
		for (int i=0; i<_players.Count; i++)
		{
			if (_players[i].Uid.Equals(uid))
			{
				_players.RemoveAt(i);
				i--;
			}
		}
	}
	
	public void RemovePlayerWithPid(string pid)
	{
		for (int i=0; i<_players.Count; i++)
		{
			if (_players[i].Pid.Equals(pid))
			{
				// Same re-check as RemovePlayer, keyed on Pid.
				_players.RemoveAt(i);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the flags in three passes. It clears every friend and guild flag, then sets flags
	/// for the listed UIDs, creating placeholder players with only Uid set for unknown ones. Last,
	/// it drops every non-self player left with neither flag. Example: players A (friend) and B
	/// (guild), called with friends [A, C] and guilds null, leaves A as friend, adds C and removes
	/// B. A null array counts as empty.
	/// </summary>
	public void UpdateFriendList(string [] friendUids, string [] guildUids) {
		// 先將名單清除
		
		foreach (MPPlayer player in _players) {
			player.isFriend = false;
			player.isGuild = false;
		}
		
		// 再將最新的名單補上來
		if (friendUids != null)
		{
			for (int i=0; i<friendUids.Length; i++)
			{
				string friendUid = friendUids[i];
				
				MPPlayer findPlayer = GetPlayer(friendUid);
				if (findPlayer != null)
				{
					findPlayer.isFriend = true;
				}
				else
				{
					MPPlayer newFriend = new MPPlayer();
					newFriend.Uid = friendUid;
					newFriend.isFriend = true;
					
					AddPlayer(newFriend);
				}
			}
		}
		
		if (guildUids != null)
		{
			// A UID in both arrays ends up as one entry with both flags set, because GetPlayer
			// finds the entry the friend pass created.
			for (int i=0; i<guildUids.Length; i++)
			{
				string guildUid = guildUids[i];
				
				MPPlayer findPlayer = GetPlayer(guildUid);
				if (findPlayer != null)
				{
					findPlayer.isGuild = true;
				}
				else
				{
					MPPlayer newGuildMember = new MPPlayer();
					newGuildMember.Uid = guildUid;
					newGuildMember.isGuild = true;
					
					AddPlayer(newGuildMember);
				}
			}
		}
		
		// 移除無用的玩家
		for (int i=_players.Count-1; i>=0; i--)
		{
			MPPlayer player = _players[i];
			// The local player is kept even though its flags were just cleared.
			if (player.isSelf == true)
				continue;
			
			if (player.isFriend == false && player.isGuild == false)
			{
				_players.RemoveAt(i);
			}
		}
	}
	#endregion

	#region Common
	
	public void Connect()
	{
		// 先直接連線 Lobby
		_networkLayer.Connect();
	}

	/// <summary>
	/// Clears local state first, then detaches and cleans up any waiting room, then closes the
	/// connection. Afterwards mainPlayer returns null until Initialize runs again.
	/// </summary>
	public void Disconnect()
	{
		MPDebugger.Log("MPLobbyLogicInternal::Disconnect");
		Reset();
		
		if (waitingRoom != null)
		{
			// 註銷在房間內的監聽
			_networkLayer.UnregisterEventListener(waitingRoom);

			// 清除在房間內的資料
			waitingRoom.CleanUp();
			waitingRoom = null;
		}
		
		// 離開線路
		_networkLayer.Disconnect();
	}

	/// <summary>
	/// Collects the Pid of every friend or guild player in list order. Returns null rather than an
	/// empty array when there are none.
	/// </summary>
	private string [] _GetFriendAndGuildMemberPids()
	{
		List<MPPlayer> friendOrGuildPlayers = new List<MPPlayer>(_players.Count);
		
		// 依照 Lobby 內玩家的資料取得 Pid
		// 必須具有好友關係, 或者是公會關係的玩家才可以
		foreach (MPPlayer player in _players)
		{
			if (player.isFriend || player.isGuild)
			{
				friendOrGuildPlayers.Add(player);
			}
		}
		
		if (friendOrGuildPlayers.Count > 0)
		{
			// 重新轉成 Pids
			string [] pids = new string[friendOrGuildPlayers.Count];
			for (int i=0; i<friendOrGuildPlayers.Count; i++)
			{
				pids[i] = friendOrGuildPlayers[i].Pid;
			}
			return pids;
		}
		
		return null;
	}
	
	// 向 Server 要求朋友目前的房間清單
	public bool FetchFriendRooms()
	{
		// Returns true whether or not a request went out; with no friends or guild members nothing
		// is sent.
		string [] friendPids = _GetFriendAndGuildMemberPids();
		
		if (friendPids == null)
			return true;

		_networkLayer.FetchFriend(ref friendPids);
		return true;
	}

	// 設定房間清單
	public void AddRoom(MPRoomInfo roomInfo) {
		// Rooms are appended without a duplicate check; ResetRooms or Reset are what empty the
		// list.
		_roomInfos.Add (roomInfo);
	}
	
	public void ResetRooms() {
		_roomInfos.Clear ();
	}

	/// <summary>
	/// Matches on the owner's Pid and returns the first room found, or null.
	/// </summary>
	public MPRoomInfo GetRoomInfoWithPlayerPid(string pid)
	{
		foreach(MPRoomInfo roomInfo in _roomInfos) {
			if (roomInfo.playerPid.Equals(pid)) {
				return roomInfo;
			}
		}
		return null;
	}
	
	// 取得將某個難度的房間清單
	public List<MPRoomInfo> GetFriendRoomListWithGameMode(MPGame.GameMode mode)
	{
		List<MPRoomInfo> filterRooms = new List<MPRoomInfo> ();
		foreach (MPRoomInfo roomInfo in _roomInfos) {
			// Rooms already in play are left out, so the new list holds only rooms of this mode
			// that are not playing.
			if (roomInfo.gameMode == mode && roomInfo.isPlaying == false) {
				filterRooms.Add (roomInfo);
			}
		}
		return filterRooms;
	}

	/// <summary>
	/// This and the next two setters forward to the waiting room with true as the second argument,
	/// and do nothing outside a room.
	/// </summary>
	public void SetRoomTeamMode(MPGame.TeamMode teamMode)
	{
		if (waitingRoom != null)
			waitingRoom.SetRoomTeamMode(teamMode, true);
	}

	public void SetRoomMaxPlayerCount(int count)
	{
		if (waitingRoom != null)
			waitingRoom.SetRoomMaxPlayerCount(count, true);
	}

	public void SetRoomFloorId(int floorId)
	{
		if (waitingRoom != null)
			waitingRoom.SetRoomFloorId(floorId, true);
	}


	#endregion

	#region Action

	public bool CreateRoom(MPGame.GameMode mode, int group, int maxPlayers, bool isPrivate, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, byte [] suggestedTeam, byte [] masterTeam, string hash, string rankHash, byte [] coopTeam, bool isDetailedDisplay)
	{
		return _networkLayer.CreateRoom(mode, group, maxPlayers, isPrivate, floorId, teamMode, staminaOption, suggestedTeam, masterTeam, hash, rankHash, coopTeam, isDetailedDisplay);
	}
	
	/// <summary>
	/// Resolves in two steps, UID to the player's Pid, then Pid to the room that player owns.
	/// Returns false if either lookup fails, so the player must already be listed and the room list
	/// must hold that owner's room.
	/// </summary>
	public bool JoinRoom (string playerUid)
	{
		MPPlayer player = GetPlayer(playerUid);
		
		if (player == null)
		{
			return false;
		}

		// 取得好友所在的房間號
		MPRoomInfo roomInfo = GetRoomInfoWithPlayerPid(player.Pid);
		
		if ( roomInfo == null)
		{
			return false;
		}

		return _networkLayer.JoinRoomWithRoomPid( roomInfo.roomPid );
	}
	
	public bool JoinRoomByCode(string code)
	{
		return _networkLayer.JoinRoomByCode(code, -1, -1);
	}
	
	public bool JoinRandomRoom(MPGame.GameMode mode, int group, int maxPlayers, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId, String hash, String rankHash) {
		return _networkLayer.JoinRandomRoom(mode, group, maxPlayers, floorId, teamMode, staminaOption, isRandomTeamMode, anyFloorId, hash, rankHash);
	}
	
	public bool CreateOrJoinRandomRoom(MPGame.GameMode mode, int group, int maxPlayers, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId, byte [] suggestedTeam, byte [] masterTeam, string hash, string rankHash, byte [] coopTeam)
	{
		return _networkLayer.CreateOrJoinRandomRoom(mode, group, maxPlayers, floorId, teamMode, staminaOption, isRandomTeamMode, anyFloorId, suggestedTeam, masterTeam, hash, rankHash, coopTeam);
	}
	
	/// <summary>
	/// Unregisters and cleans up the waiting room before asking the network layer to leave, the
	/// same teardown Disconnect does. The network result is returned even when no room was set.
	/// </summary>
	public bool LeaveRoom() {

		if (waitingRoom != null) {
			// 註銷在房間內的監聽
			_networkLayer.UnregisterEventListener(waitingRoom);

			// 清除在房間內的資料
			waitingRoom.CleanUp();
			waitingRoom = null;
		}

		return _networkLayer.LeaveRoom();
	}

	/// <summary>
	/// Only updates the local waiting room; nothing is sent from here, and nothing happens outside
	/// a room.
	/// </summary>
	public void UpdateRoomSetting(int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isPrivate)
	{
		// 更新本地端資料
		if (waitingRoom != null)
		{
			waitingRoom.SetRoomFloorId(floorId, true);
			waitingRoom.SetRoomTeamMode(teamMode, true);
			waitingRoom.SetRoomStaminaOption(staminaOption, true);
			waitingRoom.SetRoomIsPrivate(isPrivate, true);
		}
	}

	/// <summary>
	/// After notifying the server, the room's lobby id is copied into its game-play id, so the two
	/// match while the game runs.
	/// </summary>
	public void EnterGamePlay()
	{
		// 通知 Server
		_networkLayer.EnterGamePlay();

		if (waitingRoom != null)
		{
			int gamePlayId = waitingRoom.gameLobbyId;
			waitingRoom.SetRoomGamePlayId(gamePlayId, true);
		}
	}
	
	public void ExitGamePlay()
	{
		// 通知 Server
		_networkLayer.ExitGamePlay();

		// 更新本地端資料, 可以直接讓外面領先一個 id, 這樣有人遲到時就會知道
		if (waitingRoom != null)
		{
			// Reads the id from the game-logic singleton, not the waiting room. Example: game-play
			// id 4 gives lobby id 5, so the ids differ until EnterGamePlay copies them level
			// again.
			int gamePlayId = MPGameLogic.GetInstance().gameRoom.gamePlayId;
			waitingRoom.SetRoomGameLobbyId(gamePlayId+1, true);
		
			// 將自己設定為還沒準備好
			waitingRoom.mainPlayer.isReady = false;
		}
	}

	/// <summary>
	/// Looks the player up in the waiting room by int uid and kicks by its actor id. Returns false
	/// when not in a room or the uid is unknown.
	/// </summary>
	public bool KickPlayer(int uid, String message)
	{
		if (waitingRoom != null)
		{
			MPRoomPlayer player = waitingRoom.GetPlayerByUid(uid);
			if (player != null)
			{
				return _networkLayer.KickPlayerByActorId(player.actorId, message);
			}
		}
		return false;
	}

	public bool IsInRoom()
	{
		if (waitingRoom != null)
			return true;
		
		return false;
	}
	
	public void SendChatMessage(string message)
	{
        _networkLayer.SendMessage(10, message, true, true, false);
    }
	
	/// <summary>
	/// Sets the flag locally only and expects a waiting room to be set.
	/// </summary>
	public void SetLocalPlayerIsReady(bool isReady) {
		MPRoomPlayer player = waitingRoom.mainPlayer;
		player.isReady = isReady;
	}

	#endregion

	#region SendLobbyMessage
	public void SendLobby_PlayerStatusChanged(MPGame.PlayerStatus status)
	{
		// Sets player property "J" to the status's byte value. Unlike most senders here, it does
		// not require a waiting room.
		_networkLayer.SetPlayerProperty("J", (byte)status);
	}
	
	public void SendLobby_PlayerIsReady(bool isReady)
	{
	}
	
	public void SendLobby_RoomSettingUpdated()
	{
	}
	
	public void SendLobby_AllPlayerStatus() {
	}
	
	public void SendLobby_EnterGamePlay()
	{
	}
	
	public void SendLobby_EnterGamePlayReceived()
	{
	}

	public void SendLobby_SyncFloorData(byte [] floorData)
	{
	}
	
	public void SendLobby_GameLoadedAndReadyToStart()
	{
	}
	
	/// <summary>
	/// With more than one player, it stores the callback on the room and sends code 11, so
	/// completion then depends on the room. With one player, it clears any stored callback and
	/// calls onCompleted(true) at once. Outside a room the callback is never called.
	/// </summary>
	public void SendLobby_ConfirmPlayerIsReady(bool resetFlag, Action<bool> onCompleted)
	{
		if (waitingRoom != null)
		{
			if (resetFlag)
			{
				// Reply flags are cleared before the request goes out when resetFlag is true.
				waitingRoom.ResetReplyFlags();
			}
			
			if (waitingRoom.PlayerCount() > 1)
			{
				// 等回報完成要來呼叫的 function
				waitingRoom.onConfirmPlayerIsReadyCompleted = onCompleted;
				
				// 自己是房主, 則看是否有拿到所有玩家的回應, 如果已經得到了則可以通知其它人要開始
				_networkLayer.SendMessage(11, null, true, true, false);
			}
			else
			{
				waitingRoom.onConfirmPlayerIsReadyCompleted = null;
				onCompleted(true);
			}
			
		}
	}
	
	/// <summary>
	/// Sends the target's actor id with code 13, but refuses to target the local player and logs
	/// instead.
	/// </summary>
	public void SendLobby_KickPlayer(int uid)
	{
		if (waitingRoom != null)
		{
			MPRoomPlayer player = waitingRoom.GetPlayerByUid(uid);
			if (player != null)
			{
				if ((player.isLocal) == true)
				{
					MPDebugger.Log ("Cannot kick local player !");
					return;
				}
				_networkLayer.SendMessage(13, player.actorId, true, true, false);
			}
		}
	}

	#endregion

	#region SendGameMessage

	public void SendGame_StartGame()
	{
	}
	
	public void SendGame_SyncPlayerAttack(float progress, float avgCombo, int moveGemRound, int combo, float time, float hpPercentage, float realTime, int timeFlag, int waveCombo)
	{
		// 用 binary 方式改寫
		if (waitingRoom != null)
		{
			// Packs the attack fields into one binary message through SerializeMessage and sends
			// it with code 14.
			byte [] messageData = MPGame.Common.SerializeMessage<MPGame.PlayerAttackMessage>(new MPGame.PlayerAttackMessage() { progress =  progress, avgCombo = avgCombo, combo = combo, moveGemRound = moveGemRound, time = time, hpPercentage = hpPercentage, realTime = realTime, timeFlag = timeFlag, waveCombo = waveCombo });
		
			_networkLayer.SendMessage(14, messageData, true, true, false);
		}
	}

	public void SendGame_SyncPlayerProgress(float progress, float combo, int moveGemRound)
	{
	}
	
	public void SendGame_PlayerGameState(int gameId, MPGame.PlayerGameState playerState, float completeTime, long maxDamage, float combo, int moveGemRound, float hpPercentage, float realTime, int timeFlag, int waveCombo)
	{
		// 用 binary 方式改寫
		if (waitingRoom != null)
		{
			byte [] messageData = MPGame.Common.SerializeMessage<MPGame.GamePlayerStateMessage>(
			                      new MPGame.GamePlayerStateMessage() { completeTime = completeTime, maxDamage = maxDamage, moveGemRound = moveGemRound,
				combo = combo, hpPercentage = hpPercentage, realTime = realTime, timeFlag = timeFlag, gameId = gameId, playerState = (byte)playerState, 
				waveCombo = waveCombo });

			// This is the only sender here that passes true as the last SendMessage argument.
			_networkLayer.SendMessage(31, messageData, true, true, true);
		}
	}
	
	public void SendGame_SyncPlayerRandomSkillTriggered(int skillIndex)
	{
		if (waitingRoom != null)
		{
			_networkLayer.SendMessage(16, skillIndex, true, true, false);
		}	
	}
	
	public void SendGame_SyncPlayerCoopSkillEnd()
	{
		if (waitingRoom != null)
		{
			_networkLayer.SendMessage(19, null, true, true, false);
		}
	}
	
	public void SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus coopStatus)
	{
		if (waitingRoom != null)
		{
			// The enum is narrowed to byte, then widened to int, so an int is passed to the
			// network layer.
			_networkLayer.SendMessage(20, (int) (byte)coopStatus, true, true, false);
		}	
	}

	public void SendGame_EmojiIcon(int playerIndex, int iconIndex)
	{
		if (waitingRoom != null)
		{	
			// Sent as text, e.g. player 2 and icon 7 become "2|7", then converted to bytes.
			string message = playerIndex.ToString() + "|" + iconIndex.ToString();
			_networkLayer.SendMessage(27, MPGame.Common.StringToBinary(message), true, true, false);
		}
	}
	
	public void SendGame_CoopPlayerMonsterLocked(int monsterIndex)
	{
		if (waitingRoom != null)
		{
			_networkLayer.SendMessage(21, monsterIndex, true, true, false);	
		}	
	}

	public void SendGame_CoopPlayerFinalHealAmount(int healAmount)
	{
		if (waitingRoom != null)
		{
			_networkLayer.SendMessage(26, healAmount, true, true, false);	
		}	
	}

	public void SendGame_CoopPlayerHealAmountUpdate(int healAmount)
	{
		if (waitingRoom != null)
		{
			_networkLayer.SendMessage(25, healAmount, true, true, false);	
		}	
	}

	public void SendGame_CoopPlayerAtkValueUpdate(byte [] atkValue)
	{
		if (waitingRoom != null)
		{
			_networkLayer.SendMessage(22, atkValue, true, true, false);	
		}	
	}	

	public void SendGame_CoopPlayerUseSkill(int monsterArray, int skillIndex, string element, int randomSeed, string lv2Gem, int restoreGameplaySeed)
	{	
		if (waitingRoom != null)
		{
			// Six fields joined with '|' in a fixed order; the receiving side has to split them in
			// the same order.
			string message = monsterArray.ToString() + "|" + skillIndex.ToString() + "|" + element + "|" + randomSeed + "|" + lv2Gem + "|" + restoreGameplaySeed;
			_networkLayer.SendMessage(23, MPGame.Common.StringToBinary(message), true, true, false);	
		}	
	}

	public void SendGame_CoopHostPlayerInfo(byte [] hostInfo)
	{
		if (waitingRoom != null)
		{
			Debug.Log("Control player update from host info ");
			_networkLayer.SendMessage(24, hostInfo, true, true, false);	
		}	
	}
	public void SendGame_CoopPlayerStatus(byte [] hostInfo)
	{	
		if (waitingRoom != null)
		{
			Debug.Log("Control player send coop player Status");
			_networkLayer.SendMessage(28, hostInfo, true, true, false);	
		}	
	}
	public void SendGame_CoopPlayerRoundStartSkillWait()
	{	
		if (waitingRoom != null)
		{
			Debug.Log("Control player send coop player Status");
			_networkLayer.SendMessage(29, null, true, true, false);	
		}	
	}
	public void SendGame_CoopPlayerRoundStart()
	{	
		if (waitingRoom != null)
		{
			Debug.Log("Control player send round start event to others");
			_networkLayer.SendMessage(30, null, true, true, false);	
			// Besides notifying others, it starts the round locally through the coop controller
			// singleton, and only when in a room.
			CoopModeController.instance.PlayerRoundStart();
		}	
	}

	#endregion
	
	#region LobbyMessageDelegate
	
	// 表示 Photon 已透過 Network 回傳了自己的 Lobby 狀態
	public void OnUpdatedFriendList()
	{
		_logic.OnMP_UpdatedFriendList();
	}
	
	// 表示自己已經進入了一個等待房間, 要求指派一個 gameServer
	public void OnJoinedWaitingRoom(MPWaitingRoom room)
	{
		// 設定好成為自己的院
		waitingRoom = room;

		// 正在等待房間內走, 因此不需要通知 Lobby 目前有哪些 Player 的變化
		// LobbyLogic 這裡要再向外傳遞一層
		room.eventListener = logic;
		
		// 註冊在房間裡的監聽
		_networkLayer.RegisterEventListener(waitingRoom);

		// The listener was just set to the same logic object, so it gets OnMP_JoinedRoom first and
		// then OnJoinedWaitingRoom.
		_logic.OnMP_JoinedRoom();
		
		// 再交由實際的實作做處理
		// Room 這邊包了兩層才是 LobbyLogic, 因為一開始要通知 LobbyLogic
		room.eventListener.OnJoinedWaitingRoom(room);
	}
	
	// 表示自己已經建立好房間
	public void OnCreatedRoom()
	{
		_logic.OnMP_CreatedRoom();
	}
	
	// 表示用代碼加入房間失敗
	public void OnJoinRoomWithCodeFailed()
	{
		_logic.OnMP_JoinRoomWithCodeFailed();
	}
	
	// 表示自己跟伺服器的連接斷了
	public void OnDisconnected()
	{
		// Notifies the logic first, then unregisters and drops the room. Unlike Disconnect it
		// calls neither CleanUp nor Reset, so the player and room lists survive.
		_logic.OnMP_Disconnected();
		
		// 註銷在房間內的監聽
		_networkLayer.UnregisterEventListener(waitingRoom);
		
		// 清除在房間內的資料
		waitingRoom = null;
	}

	#endregion
}
