/*
 * Runs one multiplayer match on this client, from loading to the result, as a lazily created
 * singleton component that MainController updates. LoadGame copies the lobby's waiting room into
 * an MPGameRoom. The master then fetches floor data from the server and broadcasts it zipped
 * behind a one-byte header, while the other clients apply it in ReceiveSyncFloorDataMessage;
 * SetReadyToStart or a restore then leads to StartGame. During play, battle events push the local
 * player's progress and state to peers through MPLobbyLogic, and the Receive methods write the
 * peers' values into the shared game room. SaveGame persists that room to player prefs so
 * RestoreGame can resume it, and the match ends by reporting to the server and calling
 * ExitGamePlay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TOS;
using OBDEZA;

/*
 * MPGameLogic
 *
 * 1. The owner of the app's CURRENT GAME INSTANCE. Manages all persistent data of a multiplayer game instance.
 *
 * 2. Manages all game player clients' behavior, including 
 *       (1) Staying the game plays in synchronized progress.
 *       (2) Report progress/score to MPLobbyLogic to broadcast to other participant game players.
 *       (3) Report game status to the server.
 *       (4) Restoring the game play from external resume, such as crashed or global timeout.
 *       
 * 
 */

public class MPGameLogic : MonoBehaviour, IManager, IMNotificationObserver
{
	#region Config
	/// <summary>
	/// Tunable numbers for multiplayer; MinPlayerRequired reads the two minimum player counts, so
	/// with these defaults a Ranking game needs 4 players and any other mode needs 2.
	/// </summary>
	public class Config
	{
		public int lowestRank = 0;
		public int highestRank = 6;
		public int lowestRankWithIcon = 3;
		public int staminaForCasualGame = 10;
		public int minPlayerRequiredForNormalGame = 2;
		public int minPlayerRequiredForRankGame = 4;

		public int coop_Skill_AddOnTime = 3;
		public int coop_Skill_Move_RuneTime = 10;
		public int coop_wait_count_limit = 10;
		public int coop_ping_time_interval = 5;

		public Config ()
		{
		}
	}
	/// <summary>
	/// Created once per instance and returned by reference from GetConfig, so a caller that edits a
	/// field changes it for every later reader of this instance.
	/// </summary>
	MPGameLogic.Config _config = new MPGameLogic.Config();
	public MPGameLogic.Config GetConfig()
	{
		return _config;
	}
	#endregion

	/// <summary>
	/// Gates MUpdate's clock check. StartGame sets it; LoadGame, GameVictory, ExitGamePlay and
	/// EnterGamePlayFailed clear it.
	/// </summary>
	private bool syncProgress;
	/// <summary>
	/// Set by LoadGame and RestoreGame, cleared by BackToLobby and EnterGamePlayFailed; the Sync
	/// methods and GameVictory return at once while it is false.
	/// </summary>
	public bool isMultiplay;
	/// <summary>
	/// True only after RestoreGame found saved data and false again after LoadGame; it makes
	/// SetReadyToStart start the game at once and lets StartGame keep the saved start time.
	/// </summary>
	public bool isRestoreGame;
	/// <summary>
	/// Per-match state, built from the waiting room in LoadGame or deserialized in RestoreGame; the
	/// start time and time flag live inside it, so SaveGame persists them with the room.
	/// </summary>
	private MPGameRoom _gameRoom;

	/// <summary>
	/// Offline means the lobby has no current room, which can happen after a restore; broadcasts
	/// are then skipped and StartGame shows every player as offline.
	/// </summary>
	public bool isOfflineMode
	{
		get { return waitingRoom == null; }
	}

	#region RealTime

	/// <summary>
	/// Frame time summed by MUpdate; it is reset to zero each time it reaches one second, so the
	/// clock check runs about once per second of frame time.
	/// </summary>
	float _elapsedTime = 0f;

	/// <summary>
	/// Wall-clock ticks taken at the previous check; it stays at -1 until the first check, so that
	/// first pass only records a baseline and cannot set a flag.
	/// </summary>
	long _lastTick = -1L;

	/// <summary>
	/// Reads the floor from the game room, and falls back to a fixed id while no room exists.
	/// </summary>
	public int floorId
	{
		get { return _gameRoom != null ? _gameRoom.floorId : 6; }
	}

	/// <summary>
	/// Reads 0 without a room. The setter writes straight into _gameRoom, so it must only run while
	/// a room exists, as it does in StartGame.
	/// </summary>
	private long _startTime
	{
		get { return _gameRoom != null ? _gameRoom.startTime : 0;}
		set { _gameRoom.startTime = value; }
	}

	/// <summary>
	/// Kept in the game room; 0 means no clock anomaly has been seen. MUpdate sets 1 or 2, and the
	/// value travels with every progress and state message and in the server reports.
	/// </summary>
	private int _timeFlag
	{
		get { return _gameRoom != null ? _gameRoom.timeFlag : 0;}
		set { _gameRoom.timeFlag = value; }
	}
	#endregion

    #region Handicap
	/// <summary>
	/// Only a multiplayer room that is not Ranking and whose stamina option is not Normal uses the
	/// main player's own handicap mode; every other case, including no room, yields NORMAL.
	/// </summary>
	public MPGame.HandicapMode handicapMode
	{
		get
		{
			if(isMultiplay == false || _gameRoom == null)
			{
				// PVP only for handicap
				return MPGame.HandicapMode.NORMAL;
			}
			else
			{
				if(_gameRoom.gameMode == MPGame.GameMode.Ranking)
				{
					return MPGame.HandicapMode.NORMAL;
				}
				else
				{
					// stamina == normal: unlimited
					if(_gameRoom.staminaOption == MPGame.StaminaOption.Normal)
					{
						return MPGame.HandicapMode.NORMAL;
					}
					else
					{
						return _gameRoom.mainPlayer.handicapMode;
					}
				}
			}
		}
	}

	/// <summary>
	/// Mirrors the branches of handicapMode: true exactly when that property would read the main
	/// player's mode rather than force NORMAL. The server reports use it to pick per-player modes.
	/// </summary>
	public bool isHandicapModeEnabled
	{
		get
		{
			if(isMultiplay == false || _gameRoom == null)
			{
				// PVP only for handicap
				return false;
			}
			else
			{
				if(_gameRoom.gameMode == MPGame.GameMode.Ranking)
				{
					return false;
				}
				else
				{
					// stamina == normal: unlimited
					if(_gameRoom.staminaOption == MPGame.StaminaOption.Normal)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Auto retry is allowed only in a multiplayer game that has a room and is not one of the two
	/// coop modes; without a room it is false.
	/// </summary>
	public bool canAutoRetry
	{
		get 
		{
			if(isMultiplay == false )
			{
				return false;
			}
			else
			{
				if(_gameRoom != null)
				{
					if(_gameRoom.gameMode == MPGame.GameMode.Coop2Players || _gameRoom.gameMode == MPGame.GameMode.Coop3Players)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
				}

				return false;
			}
		}
	}

	/// <summary>
	/// In Normal mode the extra skill is on only when the stamina option is not Normal; every other
	/// game mode has it on, and with no room or no multiplayer it is off.
	/// </summary>
	public bool isMultiplayExtraSkillEnabled
	{
		get 
		{
			if(isMultiplay == false )
			{
				return false;
			}
			else
			{
				if(_gameRoom != null)
				{
					switch(_gameRoom.gameMode)
					{
						case MPGame.GameMode.Normal:
							if( _gameRoom.staminaOption == MPGame.StaminaOption.Normal )
							{
								return false;
							}
							else
							{
								return true;
							}
						default:
							return true;
					}
				}
				
				return false;
			}
		}
	}

	/// <summary>
	/// A pass-through to _timeFlag that MUpdate writes through and the Sync methods read.
	/// </summary>
	private int timeFlag
	{
		get
		{
			return _timeFlag;
		}
		set
		{
			_timeFlag = value;
		}
	}
	#endregion

	#region Singleton
	static MPGameLogic _instance = null;

	/// <summary>
	/// Creates the component on first use. It is attached to MainController's root object, which is
	/// hidden and made read-only in the editor, and registered with AddLogic so that MUpdate
	/// receives frame updates.
	/// </summary>
	public static MPGameLogic GetInstance()
	{
		if (_instance != null)
			return _instance;

		GameObject gameObj = MainController.GetInstance().GetRoot();
		gameObj.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
		_instance = gameObj.AddComponent <MPGameLogic>();
		_instance.Init();
		MainController.GetInstance().AddLogic(_instance);

		return _instance;
	}

	
	/// <summary>
	/// Destroys only this component, not the shared root object, and clears the static so that the
	/// next GetInstance builds a fresh instance.
	/// </summary>
	public static void ReleaseInstance()
	{
		MNotificationController.Instance().UnregisterObserver(_instance);

		if (_instance != null)
			GameObject.Destroy(_instance);
		
		_instance = null;

	}

	#endregion

	#region IManager

	public Type ClassType()
	{
		return GetType();
	}

	public void SaveAllToDisk()
	{
	}
	
	public void LoadAllFromDisk()
	{
	}

	/// <summary>
	/// Runs only while syncProgress is set. About once per second of frame time it compares the
	/// wall clock with the last check, flagging a clock that jumped backwards (2) or ran much
	/// slower than the frames (1).
	/// </summary>
	public void MUpdate(float deltaTime)
	{
		if(!syncProgress)
			return;

		_elapsedTime += deltaTime;
		if(_elapsedTime >= 1.0f)
		{
			_elapsedTime = 0f;
            
			long curTick = DateTime.Now.Ticks;
			// The check stops once _timeFlag is above zero, so the first anomaly seen sticks for
			// the rest of the match.
			if(_lastTick > 0 && _timeFlag <= 0)
			{
				// A negative difference means the device clock was moved back between two checks.
				if(curTick - _lastTick < 0)
				{
					timeFlag = 2;
				}
				else if(curTick - _lastTick < TimeSpan.TicksPerSecond / 2)
				{
					// Less than half a second of wall time, 5,000,000 ticks, across at least one
					// second of frame time. For example, 1.02 s of deltaTime against 3,000,000
					// ticks (0.3 s) sets flag 1.
					timeFlag = 1;
				}
			}
			// The baseline moves on every check, whether or not a flag was set, so each check
			// measures only the last interval.
			_lastTick = curTick;
		}
	}
	
	/// <summary>
	/// Returns the update-loop flag that IManager asks for.
	/// </summary>
	public MainController.Flag GetFlag()
	{
		return MainController.Flag.kFlag_UpdateLoop;
	}
	
	public void Init()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
	}


	#endregion

	#region The multiplayer concept: rank/normal
	/// <summary>
	/// Rank mode needs the config switch and a rank floor list with at least one entry; a null or
	/// empty list turns it off even when the switch is on.
	/// </summary>
	public bool IsRankModeEnabled()
	{
		List<int> rankFloorArray = Game.runtimeData.GetMultiplayRankFloor();
		if( Core.Config.enableMultiplayRankMode == false )
			return false;
		if( rankFloorArray == null || rankFloorArray.Count <= 0 )
			return false;
		return true;
	}

	public bool IsNormalModeEnabled()
	{
		if( Core.Config.enableMultiplayNormalMode )
			return true;
		return false;
	}

	public bool IsMultiplayGameEnabled()
	{
		return IsRankModeEnabled() || IsNormalModeEnabled();
	}

	/// <summary>
	/// Without a lobby main player, for example offline, this client counts as master, so StartGame
	/// still clears the room floor data path.
	/// </summary>
	private bool IsMaster()
	{
		if (mainPlayer != null)
			return mainPlayer.isMasterClient;
		return true;
	}

	/// <summary>
	/// Ranking reads the rank minimum; Normal and every other mode, coop included, fall through to
	/// the normal minimum. With the defaults, Ranking returns 4 and Coop2Players returns 2.
	/// </summary>
	public int MinPlayerRequired(MPGame.GameMode mode)
	{
		int number = 0;
		switch (mode)
		{
		case MPGame.GameMode.Ranking:
			number = GetConfig().minPlayerRequiredForRankGame;
			break;
		case MPGame.GameMode.Normal:
		default:
			number = GetConfig().minPlayerRequiredForNormalGame;
			break;
		}
		return number;
	}
	#endregion

	/// <summary>
	/// The lobby room's player, which can be null offline. The Sync methods use gameRoom.mainPlayer
	/// instead, which survives a restore.
	/// </summary>
	public MPRoomPlayer mainPlayer
	{
		get {
			return waitingRoom != null ? waitingRoom.mainPlayer : null;
		}
	}

    /// <summary>
    /// Looked up from MPLobbyLogic on every access, so it turns null as soon as the lobby leaves
    /// the room.
    /// </summary>
    public MPWaitingRoom waitingRoom
	{
		get {
			return MPLobbyLogic.GetInstance().GetCurrentRoom();
		}
	}

	public MPGameRoom gameRoom
	{
		get {
			return _gameRoom;
		}
		internal set {
			_gameRoom = value;
		}
	}

	/// <summary>
	/// Seconds of wall clock since the saved start time. For example, a start 90,000,000 ticks ago
	/// gives 9.0; with no room the start time reads 0, so the value becomes the full tick count in
	/// seconds.
	/// </summary>
	public float realTime
	{
		get {
			return (float)(DateTime.Now.Ticks - _startTime) / (float)TimeSpan.TicksPerSecond;
		}
	}

	#region notifications
	/// <summary>
	/// Called from StartGame. HandleNotification reacts to these two notifications by calling
	/// RegisterEventListener again.
	/// </summary>
	public void RegisterNotifications()
	{
		MNotificationController.Instance().RegisterObserver(this, MNotificationIndex.GAME_OVER);
		MNotificationController.Instance().RegisterObserver(this, MNotificationIndex.RETRY_SUCCESS);   
		
	}
	
	public void UnregisterNotifications()
	{
		MNotificationController.Instance().UnregisterObserver(this, MNotificationIndex.GAME_OVER);
		MNotificationController.Instance().UnregisterObserver(this, MNotificationIndex.RETRY_SUCCESS);   
	}

	/// <summary>
	/// Hooks battle and restore events to this instance; each call adds another handler to these
	/// static events, since += appends.
	/// </summary>
	public void RegisterEventListener()
	{
		SpecialSkill_FloorAttribute.skillRandomedEvent += SkillTriggeredEvent;
		SkillInstance.gameOverEvent += GameOverEvent;
		SkillInstance.retrySuccessEvent += RetrySuccessEvent;
		SkillInstance.endUseSkillEvent += EndUseSkillEvent;
		SkillInstance.enterBattleZoneEvent += EnterBattleZoneEvent;
		RestoreGameplay.freeSaveEvent += SaveEvent;
	}
	#endregion
	
	#region game logic
	public void LoadGame()
	{
		// Starts loading a match on every client. It moves the waiting room to the load state,
		// builds the game room from it, persists the room, enters the floor and marks the main
		// player as waiting for floor data; the master continues with GetCurrentFloorData.
		MPDebugger.Log("LoadGame");

		isRestoreGame = false;

		//move to load game state

		if(waitingRoom != null)
		{
			waitingRoom.ToLoadGameState();
		}

		// The lobby id becomes the game play id before the MPGameRoom copy is made, so the new
		// room and the room hash both carry it.
		waitingRoom.SetRoomGamePlayId(waitingRoom.gameLobbyId,true);
		_gameRoom = new MPGameRoom(waitingRoom);
		// While this hash is set, CompensateStamina can refund the match; StartGame clears it once
		// play actually begins.
		MPLobbyLogic.SetRoomHash(waitingRoom.roomPid, waitingRoom.gamePlayId);

		syncProgress = false;


		//create and enter floor
		this.isMultiplay = true;
		this._timeFlag = 0;
		// floorId now reads from the room built just above, so the floor comes from the waiting
		// room's settings.
		Floor floor = Game.database.floors[floorId];
		Game.SetCurrentFloor(floor);        
		Game.SetCurrentStage(floor.stage);
		Game.SetCurrentZone(0);

		SetCurrentTeam();

		if(mainPlayer != null)
		{
			mainPlayer.setIsLoadingGame();
		}

		Game.runtimeData.enterGameplayLoadingFlag = true;

		Game.NetworkWaiting();

		// Data is marked not ready here. It turns true when floor data arrives: in the master's
		// EnterCurrentFloor callback, or for others in ReceiveSyncFloorDataMessage.
		Core.gamePlayDataReady = false;
		Core.GamePlayEnter();

		if(GetInstance().gameRoom != null)
		{
			if(GetInstance().gameRoom.gameMode == MPGame.GameMode.Coop2Players || GetInstance().gameRoom.gameMode == MPGame.GameMode.Coop3Players)
			{
				Game.runtimeData.isMultiplayCoopMode = true;
			}
		}
		if(mainPlayer != null)
		{
			mainPlayer.setIsWaitingFloorData();
		}

		MPLobbyLogic.GetInstance().EnterGamePlayView();

		// Persists the new room at once, so a crash during loading can be resumed by RestoreGame.
		SaveGame();
	}
	
	//MasterClient Only.
	public void GetCurrentFloorData()
	{
		// Master only: asks the server to enter the floor for the whole room and shares the
		// result. The option's player lists are parallel, so index i holds the uid, token, team
		// and helper of the same active player.
		MPDebugger.Log("GetCurrentFloorData");

		//send the request and wait...
		Floor floor = Game.database.floors[floorId];
		Game.SetCurrentFloor(floor);

		MPGame.MultiplayBaseOption gameOption = new MPGame.MultiplayBaseOption();
		gameOption.gameId = waitingRoom.gameLobbyId;
		gameOption.gameMode = waitingRoom.gameMode;
		gameOption.teamMode = waitingRoom.teamMode;
		gameOption.staminaOption = waitingRoom.staminaOption;
		gameOption.maxPlayers = waitingRoom.maxPlayers;
		gameOption.numPlayers = waitingRoom.PlayerCount();
		gameOption.roomName = waitingRoom.roomPid;
		gameOption.roomOwnerUids = waitingRoom.mainPlayer.uidAsInt;

		gameOption.playerUids 	= new List<int>();
		gameOption.playerTokens = new List<string>();
		gameOption.playerTeams 	= new List<Team>();
		gameOption.playerHelpers = new List<Helper>();

		// Only active players are sent. The same list later fills data.playerUids and the room's
		// candidate players, so both agree on who entered.
		IList<MPRoomPlayer> playerList = waitingRoom.GetActivePlayerList();
		foreach (MPRoomPlayer roomPlayer in playerList)
		{
			gameOption.playerUids.Add(roomPlayer.uidAsInt);
			gameOption.playerTokens.Add(roomPlayer.token);
			// Fields sends each player's own team; HostTeam, SuggestTeam and CoopSplit give
			// everyone the room's shared team. The coop-mode branch runs only when the team mode
			// matched none of these, and any other combination adds no team or helper for that
			// player.
			if(waitingRoom.teamMode == MPGame.TeamMode.Fields)
			{
				gameOption.playerTeams.Add(roomPlayer.team);
				gameOption.playerHelpers.Add(roomPlayer.helper);
			}
			else if(waitingRoom.teamMode == MPGame.TeamMode.HostTeam)
			{
				gameOption.playerTeams.Add(waitingRoom.masterTeam);
				gameOption.playerHelpers.Add(waitingRoom.masterHelper);
			}
			else if(waitingRoom.teamMode == MPGame.TeamMode.SuggestTeam)
			{
				gameOption.playerTeams.Add(waitingRoom.suggestedTeam);
				gameOption.playerHelpers.Add(waitingRoom.suggestedHelper);
			}
			else if(waitingRoom.teamMode == MPGame.TeamMode.CoopSplit)
			{
				gameOption.playerTeams.Add(waitingRoom.coopTeam);
				gameOption.playerHelpers.Add(waitingRoom.coopHelper);
			}
			else if(waitingRoom.gameMode == MPGame.GameMode.Coop2Players ||
				waitingRoom.gameMode == MPGame.GameMode.Coop3Players)
			{
				gameOption.playerTeams.Add(waitingRoom.coopTeam);
				gameOption.playerHelpers.Add(waitingRoom.coopHelper);
			}

		}

		Game.NetworkWaiting();

		Game.EnterCurrentFloor(delegate(GameJSON.FloorEnter.Data data) {
			// On success the result is shared with peers, unless the lobby room has already gone,
			// in which case the user info is synced and the game returns to the lobby.
			if(!isOfflineMode)
			{
				if (playerList.Count > 0)
				{
					// The server data is rewritten to list exactly the active players, and each
					// one is added as a candidate in the local game room.
					data.playerUids = new int[playerList.Count];
					for (int i = 0; i < playerList.Count; i++)
					{
						MPRoomPlayer player = playerList[i];
						int uid = player.uidAsInt;
						data.playerUids[i] = uid;
						gameRoom.AddCandidatePlayer(uid);
					}

					
				}

				WorldMap_HelperSelection_View._storedPosition = 0;
				Core.gamePlayDataReady = true;
				
				// The packet is one header byte followed by the zipped JSON. For example, 200
				// zipped bytes become a 201-byte array with FloorDataByte at index 0, which
				// ReceiveSyncFloorDataMessage strips again.
				string jsonString = JsonFx.Json.JsonWriter.Serialize(data);
				byte[] bytes = MPGame.Common.Zip(jsonString);
			
				byte[] sendBytes = new byte[bytes.Length + 1];
				Array.Copy(bytes, 0, sendBytes, 1, bytes.Length);
				sendBytes[0] = (byte)MPGame.FloorDataByteType.FloorDataByte;

				waitingRoom.SetRoomFloorData(sendBytes);

				ViewController.SwitchView( delegate(){
					Game.runtimeData.enterGameplayLoadingFlag = true;} );	
			}
			else
			{
				//in offline mode we should back to lobby
				Game.SyncUserInfo(delegate() { 
					BackToLobby(); 
				});
			}
		}, 
		false, true, false, false, gameOption, string.Empty, 0, false, 
		delegate (object getKickUserList,string errorMessage) {
			
			// Failure callback. The server's list names uids that cannot play; if it contains this
			// user, the user is marked invalid and disconnected only after the other steps.
			int[] kickList = (int[])getKickUserList;
			bool invalid = false;
			if( kickList != null && kickList.Length > 0 )
			{
				if( Extensions.Contains(kickList, Game.runtimeData.user.uid) )
					invalid = true;
			}
			if( kickList != null && kickList.Length > 0 )
			{
				// Every listed player except this user is kicked, with the server's message as the
				// reason.
				foreach( var id in kickList )
				{
					if( id != Game.runtimeData.user.uid )
					{
						MPLobbyLogic.GetInstance().KickPlayer(id, errorMessage );
					}
				}
			}
			Game.runtimeData.enterGameplayLoadingFlag = false;
			// The error text goes out behind a SetInvalid header, so every waiting client fails
			// through the same path in ReceiveSyncFloorDataMessage.
			byte[] bytes = MPGame.Common.StringToBinary(errorMessage);
			byte[] sendBytes = new byte[bytes.Length + 1];
			Array.Copy(bytes, 0, sendBytes, 1, bytes.Length);
			sendBytes[0] = (byte)MPGame.FloorDataByteType.SetInvalid;
			waitingRoom.SetRoomFloorData(sendBytes);
			MPLobbyLogic.GetInstance().OnLaunchGameFailed(MPGame.FailReason.SomeoneIsInvalid, errorMessage);
			EnterGamePlayFailed(MPGame.FailReason.SomeoneIsInvalid);
			// Disconnecting comes last, so the invalid notice and the local failure handling run
			// while the lobby connection still exists.
			if( invalid )
			{
				//for me
				MPLobbyLogic.GetInstance().Disconnect();
			}
		},
		false, -1);

		if(mainPlayer != null)
		{
			// Runs right after the request is issued, so the main player reads GettingFloorData
			// while the server call is pending; EnterGamePlayFailed uses this status to decide how
			// to unwind.
			mainPlayer.setIsGettingFloorData();
		}
	}

	public void SetCurrentTeam()
	{
		// SuggestTeam and HostTeam select team index 0 and override it with the room's shared team
		// and helper; CoopSplit overrides team and helper without touching the index; Fields keeps
		// the player's own team.
		if(waitingRoom.teamMode == MPGame.TeamMode.SuggestTeam)
		{
			//copy suggest team to curr
			Game.SetCurrentTeamIndex(0);
			Game.SetOverrideTeam(waitingRoom.suggestedTeam);
			Game.SetCurrentSelectedHelper(waitingRoom.suggestedHelper);
		}
		else if(waitingRoom.teamMode == MPGame.TeamMode.HostTeam)
		{
			//copy master team to curr
			Game.SetCurrentTeamIndex(0);
			Game.SetOverrideTeam(waitingRoom.masterTeam);
			Game.SetCurrentSelectedHelper(waitingRoom.masterHelper);
		}
		else if(waitingRoom.teamMode == MPGame.TeamMode.CoopSplit)
		{
			Game.SetOverrideTeam(waitingRoom.coopTeam);	
            Game.SetCurrentSelectedHelper(waitingRoom.coopHelper);
		}
	}

	public void ResetCurrentTeam()
	{
		Game.ResetOverrideTeam();
	}

	//ALL
	public void SetCurrentFloorData(GameJSON.FloorEnter.Data data)
	{
		// Applies the floor data shared by the master: it records candidate players, stores floor,
		// wave, hash, retry and skill-draw data, commits the runtime state once, then unpacks
		// monster and music bundles ahead of battle.
		MPDebugger.Log("SetCurrentFloorData");

		if(data.playerUids != null)
		{
			for (int n = 0; n < data.playerUids.Length; n++)
			{
				int uid = data.playerUids[n];

				gameRoom.AddCandidatePlayer(uid);
			}
		}

        // Seeds the monster list with the current team's monsters, skipping empty slots, so their
        // bundles are unpacked alongside the enemies.
        List<int> teamcardCache = new List<int>();
        List<int> monsterCache = new List<int>();
        foreach (Card card in Game.runtimeData.currentTeam.cards.Values) 
        {
            if( card != null ){
                teamcardCache.Add(card.cardId);
                monsterCache.Add(card.monsterId);
            }
        }
        
		// Resets the restore counter for the new floor before any floor data is stored.
		Game.runtimeData.restoreCount = 0;

		Game.ResetCurrentFloorWaves();

		Game.SetFloorEnterData(data, false);
		Game.SetCurrentFloorWaves(data.waves, false);
		Game.SetFloorHash(data.floorHash, false);

		Game.SetGamePlayOverrideData(string.Empty, false);

		// Retry timing is packed as max|min|increment; for example, max 30, min 10 and increment 5
		// gives "30|10|5".
		string multiplayRetryTimeInfo = data.multiplayRetryMaxSec + "|" + data.multiplayRetryMinSec + "|" + data.multiplayRetryIncrement;
		Game.SetMultiplayRetryTimeInfo(multiplayRetryTimeInfo, false);
        Game.SetSkillLuckyDrawInfo(data.multiplaySkillDraw, false);
        Game.SetSkillLuckyDrawRate(data.multiplaySkillGpRate, false);
				
		// All the setters above run first, and one commit at RUNTIME level follows them.
		GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);
	
		Game.floorDataReady = true;
		Game.runtimeData.lastFloorHash = string.Empty;
		
		//prepare Monster data
		foreach(GameJSON.Wave wave in data.waves)
		{
			// Adds every enemy of every wave, so all monster bundles needed in the battle are
			// unpacked before it starts.
			foreach(GameJSON.Enemy enemy in wave.enemies)
			{
				monsterCache.Add(enemy.monsterId);
			}
		}
		
		// A tower-top stage adds one fixed extra monster id to the list.
		if(Game.runtimeData.currentStage != null)
		{
			if(Game.runtimeData.currentStage.scene == Stage.Scene.TOWERTOP)
			{
				monsterCache.Add(450);
			}
		}
		#region pre-load monster bundle file
		Game.PreUnzipMonsterBundles(monsterCache);
		#endregion
		#region pre-load bgm bundle file
		Game.PreUnzipBgmBundles(new List<TOS.BgmId>() { 
			Game.runtimeData.currentFloor.battleMusic, 
			Game.runtimeData.currentFloor.bossMusic }
		);
		#endregion
		// Helpers are cleared when entering a refine floor, after the floor data has been applied.
		if(Game.runtimeData.isEnteringRefineFloor)
		{
			Game.runtimeData.helpers.Clear();
		}
	}

	//BATTLE LOADING
	public void SetReadyToStart()
	{
		// Called when battle loading finishes. A normal load marks the player ready to start; a
		// restored game has nobody to wait for and starts at once.
		MPDebugger.Log("SetReadyToStart");
		if(mainPlayer != null)
		{
			mainPlayer.setIsReadyToStart();
		}

		if(isRestoreGame)
		{
			StartGame();
		}
	}
	
	public void StartGame()
	{
		// Begins synchronized play. It fills each in-room player's display data, fixes the start
		// time, marks players who are no longer present as offline, clears the master's shared
		// floor data, then enables progress sync, event hooks and chat suppression.
		MPDebugger.Log("StartGame");

		if(waitingRoom != null)
		{
			waitingRoom.ToStartGameState();
		}
		// Clearing the room hash means CompensateStamina no longer refunds this match once play
		// has begun.
		MPLobbyLogic.ResetRoomHash();

		IList<MPRoomPlayer> roomPlayers = gameRoom.GetPlayerList();
		foreach(MPRoomPlayer roomPlayer in roomPlayers)
		{
			// Only players the game room accepted get display data; other entries in its list are
			// skipped.
			if( gameRoom.IsInGameRoom(roomPlayer.uidAsInt) )
				GameplayMultiPlayData.instance.SetData(roomPlayer.uidAsInt, roomPlayer.monsterID, roomPlayer.monsterSkinId);
		}

		// A fresh game stamps the start time and saves it. A restore keeps the saved time unless
		// it was never set (0), so realTime continues across a crash.
		if(isRestoreGame == false)
		{
			_startTime = DateTime.Now.Ticks;
			SaveGame();
		}

		if(isRestoreGame == true)
		{
			if(_startTime == 0)
			{
				_startTime = DateTime.Now.Ticks;
				SaveGame();
			}
		}

		RestoreGameplay.StartGame2();

		// Offline after a restore, every player is shown offline with the last progress stored in
		// the game room.
		if(isOfflineMode)
		{
			foreach(MPRoomPlayer roomPlayer in roomPlayers)
            {
                if(GameplayMultiPlayController.instance != null)
                {
                    GameplayMultiPlayController.instance.SetOnlineStatus(roomPlayer.uidAsInt, false);
                    GameplayMultiPlayController.instance.UpdateProgress(roomPlayer.uidAsInt, roomPlayer.gameProgress,
						roomPlayer.averageCombo, roomPlayer.hpPercentage, roomPlayer.realTime,roomPlayer.isVictory, roomPlayer.waveCombo);
                }
            }

		}
		else
		{

			// To support actually player exits the room.
			IList<MPRoomPlayer> activeWaitingRoomPlayers = waitingRoom.GetPlayerList();
			// Player pids still in the waiting room. An in-game player missing from it has left,
			// and is shown offline with its last known progress.
			List<string> activeWaitingRoomPlayerIds = new List<string>();
			foreach(MPRoomPlayer roomPlayerInWaitingRoom in activeWaitingRoomPlayers)
			{
				activeWaitingRoomPlayerIds.Add(roomPlayerInWaitingRoom.pid);
			}
			
			foreach(MPRoomPlayer roomPlayer in roomPlayers)
			{
				if(gameRoom.IsInGameRoom(roomPlayer.uidAsInt))
				{
					if(GameplayMultiPlayController.instance != null)
					{
						if(!activeWaitingRoomPlayerIds.Contains(roomPlayer.pid))
						{
	
		                    GameplayMultiPlayController.instance.SetOnlineStatus(roomPlayer.uidAsInt, false);
							GameplayMultiPlayController.instance.UpdateProgress(roomPlayer.uidAsInt, roomPlayer.gameProgress,
								roomPlayer.averageCombo, roomPlayer.hpPercentage, roomPlayer.realTime,roomPlayer.isVictory, roomPlayer.waveCombo);
						
						}

					}
				}
			}
		}



		if(mainPlayer != null)
		{
			mainPlayer.setGameStarted();
		}

		// The master clears the room's floor data once play starts.
		if(IsMaster())
		{
			if(waitingRoom != null)
			{
				waitingRoom.SetRoomFloorData(null);
			}
		}

		// From here on MUpdate runs its clock checks.
		syncProgress = true;

		RegisterNotifications();
		RegisterEventListener();

		// Chat stays disabled until ExitGamePlay turns it back on.
		ChatUIController.Kill();
		ChatBubbleController.DeactivateUnable(false);
		PushChat.setEnable(false);
	}
	
	public void GameVictory()
	{
		// Reports victory to peers while still in multiplayer, then stops the clock checks.
		MPDebugger.Log("GameVictory");

		if(isMultiplay == false)
		{
			return;
		}

		SyncLocalPlayerGameState(MPGame.PlayerGameState.Victory);
		syncProgress = false;
	}
	
	public void ExitGamePlay(bool isCompleted)
	{
		// Leaves gameplay: it stops the clock checks, drops the notification observers, tears down
		// coop state if it was created, and returns the lobby view before re-enabling chat.
		MPDebugger.Log("ExitGamePlay");

		syncProgress = false;
		UnregisterNotifications();
		if(CoopModeController.HadInit())
		{
			CoopModeController.instance.Destory();
		}
		MPLobbyLogic.GetInstance().ExitGamePlayView(isCompleted);
		PushChat.setEnable(true);
		ChatBubbleController.ActivateEnable(true);
	}
	
	public void EnterGamePlayFailed(MPGame.FailReason failReason)
	{
		// Unwinds a launch that failed before play began. It drops the team override and the game
		// room; what follows depends on how far the main player got, and players already ready,
		// with no game, or started are left as they are.
		MPDebugger.Log("EnterGamePlayFailed: " + failReason);

		Game.runtimeData.enterGameplayLoadingFlag = false;
		Game.restoreOnResume = false;
		ResetCurrentTeam();
		syncProgress = false;
		isMultiplay = false;
		if(gameRoom != null)
		{
			gameRoom.CleanUp();
			gameRoom = null;
		}
		
		if(mainPlayer != null)
		{
			MPRoomPlayer currentMainPlayer = mainPlayer;
			if(currentMainPlayer.playerStatusDetails != MPGame.PlayerStatus.IsReady &&
				currentMainPlayer.playerStatusDetails != MPGame.PlayerStatus.NoGame &&
			   currentMainPlayer.playerStatusDetails != MPGame.PlayerStatus.Started
			   )
			{
				// A lost room master also drops the lobby connection before the status-specific
				// handling.
				if(failReason == MPGame.FailReason.RoomMasterDisconnected)
				{
					MPLobbyLogic.GetInstance().Disconnect();
				}
				switch(currentMainPlayer.playerStatusDetails)
				{
					// Before floor data arrived only the player status goes back to the lobby, and
					// not even that when the master disconnected.
					case MPGame.PlayerStatus.LoadingGame:
					case MPGame.PlayerStatus.WaitingFloorData:
					{
						if(failReason != MPGame.FailReason.RoomMasterDisconnected)
						{
							currentMainPlayer.setBackToLobby();
						}
					}
						break;
					case MPGame.PlayerStatus.GettingFloorData:
					case MPGame.PlayerStatus.WaitingToStart:
					{
						// Once floor data was requested or applied, the started gameplay is ended
						// as well, and the view goes back to the lobby or leaves the waiting room.
						Debug.Log("RestoreGameplay.End( false , false , false ) - " + currentMainPlayer.playerStatusDetails);
						RestoreGameplay.End(false,false,false);
						if(failReason != MPGame.FailReason.RoomMasterDisconnected)
						{
							currentMainPlayer.setBackToLobby();
							BackToLobby();
						}
						else
						{
							MPLobbyLogic.GetInstance().ExitWaitingRoomView();
						}
					}
						break;
				}

			}
		}
	}

	public void CompensateStamina(bool showDialog, Action onComplete = null)
	{
		// Refunds multiplayer items only while a room hash exists, which is from LoadGame until
		// StartGame. onComplete always runs: after the dialog's OK button, or directly.
		string roomHash;
		int version;
		MPLobbyLogic.GetRoomHash(out roomHash, out version);
		
		if (string.IsNullOrEmpty(roomHash) == false && Game.runtimeData.user != null)
		{
			int lastMultiplayStamina = Game.runtimeData.user.currentMultiplayStamina;
			Game.CompensateMultiplayItem(delegate(string errorMessage) {
				MPLobbyLogic.ResetRoomHash();
				Game.restoreOnResume = false;
				
				// The dialog shows only when asked for, when the server sent a message, and when
				// the user's multiplayer stamina changed during the call.
				if(showDialog && (!string.IsNullOrEmpty(errorMessage)) && lastMultiplayStamina != Game.runtimeData.user.currentMultiplayStamina)
				{
					DialogBuilder dialogBuilder = new DialogBuilder();
					
					dialogBuilder.SetMessage(errorMessage, 0, 0);
					
					dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate() {
						if (onComplete != null)
						{
							onComplete();
						}
					},false, true, 500f);
					
					dialogBuilder.Show();
				}
				else if (onComplete != null)
				{
					onComplete();
				}
			}, roomHash, version.ToString(), true);
		}
		else if (onComplete != null)
		{
			onComplete();
		}
	}

	public void BackToLobby()
	{
		// Leaves multiplayer and picks the next view from the mode of the game just played, read
		// before the room is cleaned up.
		MPDebugger.Log("BackToLobby");

		this.isMultiplay = false;

		// Defaults to Normal when there is no room, which leads back to the waiting room if the
		// lobby is still in one.
		MPGame.GameMode gameMode = MPGame.GameMode.Normal;

		if(gameRoom != null)
		{
			gameMode = gameRoom.gameMode;
			UnityEngine.Debug.Log("get current game mode" + gameRoom.gameMode);
		}

		if(gameRoom != null)
		{
			gameRoom.CleanUp();
			gameRoom = null;
		}

		UnityEngine.Debug.Log("Current game mode is" + gameMode);
		// A Normal game returns to the waiting room while the lobby is still in a room; coop modes
		// go to the coop menu; everything else goes to the mode list.
		if(gameMode == MPGame.GameMode.Normal && MPLobbyLogic.GetInstance().IsInRoom())
		{
			MPLobbyLogic.GetInstance().EnterWaitingRoomView();
		}
		else
		{
			MPLobbyLogic.GetInstance().ExitWaitingRoomView();
			if(gameMode == MPGame.GameMode.Coop2Players || gameMode == MPGame.GameMode.Coop3Players)
			{
				ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
			}
			else
			{
				ViewController.SwitchView(ViewIndex.MULTIPLAY_GAMEMODELIST);
			}
		}
	}
	#endregion



	#region persistent data


	public void RestoreGame()
	{
		// Loads the room saved by SaveGame and marks the match as restored and multiplayer. An
		// empty saved string, as written by CleanUpGameData, is treated as nothing to restore.
		if(IMPlayerPrefManager.HasKey("MH_MP_GAME_LOGIC_DATA"))
		{
			string roomData = IMPlayerPrefManager.GetString("MH_MP_GAME_LOGIC_DATA", string.Empty);
			if(!string.IsNullOrEmpty(roomData))
			{
				isRestoreGame = true;
				this.isMultiplay = true;
				gameRoom = MPWaitingRoom.Deserialize<MPGameRoom>(roomData);

				IList<MPRoomPlayer> roomPlayers = gameRoom.GetPlayerList();

				// Each restored player's icon URL is queued with the social manager, and one fetch
				// starts after the loop.
				foreach( MPRoomPlayer mroomPlayer in roomPlayers )
				{
					SocialPlatformManager.UserInfo userInfo_tmp = new SocialPlatformManager.UserInfo();
					userInfo_tmp.UID = mroomPlayer.uidAsInt;
					userInfo_tmp.userImPicUrl = mroomPlayer.iconUrl;
					SocialPlatformManager.GetInstance().socialUserInfo.Add( userInfo_tmp );
				}
				SocialPlatformManager.GetInstance().StartGetUserImPic();
			}
		}
	}
	
	public void SaveGame()
	{
		// Writes the whole game room under one prefs key; without a room nothing is written and
		// the old value stays.
		if(gameRoom != null)
		{
			string roomData = gameRoom.Serialize();
			IMPlayerPrefManager.SetString("MH_MP_GAME_LOGIC_DATA", roomData);
		}
	}
	
	public void CleanUpGameData()
	{
		// Writes an empty string rather than removing the key; RestoreGame treats empty as no
		// saved game.
		IMPlayerPrefManager.SetString("MH_MP_GAME_LOGIC_DATA", string.Empty );
	}
	#endregion

	#region game protocols

	internal void SyncLocalPlayerGameState(MPGame.PlayerGameState gameState)
	{
		// Records the local player's final stats for a state change (victory, death or revival),
		// sends them to peers when online, and updates the local progress display.
		if(isMultiplay == false)
		{
			return;
		}

		// Uses the game room's main player, so this also works after a restore when the lobby room
		// is gone.
		MPRoomPlayer localPlayer = gameRoom.mainPlayer;
		if(localPlayer != null)
		{
			localPlayer.completeTime = RestoreGameplay.gameplayTime;
			localPlayer.maxDamage = RestoreGameplay.maxPlayerDamageToEnemyPerRound;
			localPlayer.moveGemRound = RestoreGameplay.moveGemRound;
			localPlayer.hpPercentage = PlayerData.mCurrentHP / PlayerData.mMaxHP;
			localPlayer.realTime = this.realTime;
			localPlayer.timeFlag = timeFlag;
            localPlayer.averageCombo = RestoreGameplay.averageCombo;
			localPlayer.isVictory = (gameState == MPGame.PlayerGameState.Victory);
			localPlayer.waveCombo = Puzzle.protectedData.comboTextDisplayNum;

			// Victory forces progress to 1.0 whatever the progress controller last reported.
			if(localPlayer.isVictory)
			{
				localPlayer.gameProgress = 1.0f;
			}
            float averageCombo = RestoreGameplay.averageCombo;
            if(!isOfflineMode)
			{
				MPLobbyLogic.GetInstance().SendGame_PlayerGameState(gameRoom.gamePlayId, gameState, 
					localPlayer.completeTime, localPlayer.maxDamage, averageCombo, localPlayer.moveGemRound, 
					localPlayer.hpPercentage, localPlayer.realTime, localPlayer.timeFlag, localPlayer.waveCombo);
			}
            if(GameplayMultiPlayController.instance != null)
            {
				// The display shows the larger of gameplay time and wall time; for example, 42.5 s
				// of gameplay against 40.1 s of real time shows 42.5.
				float runTime = localPlayer.completeTime > localPlayer.realTime ? localPlayer.completeTime : localPlayer.realTime;
                GameplayMultiPlayController.instance.UpdateProgress(localPlayer.uidAsInt, localPlayer.gameProgress, 
					localPlayer.averageCombo, localPlayer.hpPercentage, runTime, localPlayer.isVictory,
					localPlayer.waveCombo);
				GameplayMultiPlayController.instance.DisplayComboEffect(localPlayer.uidAsInt, Puzzle.protectedData.comboTextDisplayNum);
            }
		}
	}

	internal void SyncLocalPlayerProgress()
	{
		// Sends the local player's mid-battle progress after zone changes, rounds and skills.
		// Progress comes from ProgressController, or 0 when none exists.
		if(isMultiplay == false)
		{
			return;
		}

		MPRoomPlayer localPlayer = gameRoom.mainPlayer;
		if(localPlayer != null)
		{
			if(ProgressController.instance != null)
			{
				localPlayer.gameProgress = ProgressController.instance.progress;
			}
			else
			{
				localPlayer.gameProgress = 0.0f;
			}
			localPlayer.maxDamage = RestoreGameplay.maxPlayerDamageToEnemyPerRound;
			localPlayer.moveGemRound = RestoreGameplay.moveGemRound;
			localPlayer.hpPercentage = PlayerData.mCurrentHP / PlayerData.mMaxHP;
            localPlayer.averageCombo = RestoreGameplay.averageCombo;
			
			localPlayer.timeFlag = timeFlag;

			if(Puzzle.protectedData != null)
			{
				// The counter is shifted by one, so a counter of 2 sends a wave combo of 3;
				// without protected data it sends 0.
				localPlayer.waveCombo = Puzzle.protectedData.comboTextCounter + 1;
			}
			else
			{
				localPlayer.waveCombo = 0;
			}

			float averageCombo = RestoreGameplay.averageCombo;
			float completeTime = RestoreGameplay.gameplayTime;
			float realTime = this.realTime;
			if(!isOfflineMode)
			{
				MPLobbyLogic.GetInstance().SendGame_SyncPlayerAttack(localPlayer.gameProgress, averageCombo, localPlayer.moveGemRound, 
					Puzzle.protectedData.comboTextDisplayNum, completeTime, localPlayer.hpPercentage, realTime, localPlayer.timeFlag, localPlayer.waveCombo);
			}

			if(GameplayMultiPlayController.instance != null)
			{
				float runTime = completeTime > realTime ? completeTime : realTime;
				GameplayMultiPlayController.instance.UpdateProgress(localPlayer.uidAsInt, localPlayer.gameProgress, localPlayer.averageCombo, localPlayer.hpPercentage, runTime, false, localPlayer.waveCombo);
				GameplayMultiPlayController.instance.DisplayComboEffect(localPlayer.uidAsInt, Puzzle.protectedData.comboTextDisplayNum);
			}

		}
	}

	//BattleEvent.cs
	public void SkillTriggeredEvent(int skillIndex)
	{
        // Extra-skill triggers are broadcast only online and only outside the coop modes.
        if(!isOfflineMode && gameRoom.gameMode != MPGame.GameMode.Coop2Players && gameRoom.gameMode != MPGame.GameMode.Coop3Players)
        {
            MPLobbyLogic.GetInstance().SendGame_SyncPlayerRandomSkillTriggered(skillIndex);
        }
	}

	public void EnterBattleZoneEvent()
	{
		// Entering a battle zone sends the current progress to peers.
		SyncLocalPlayerProgress();
	}


	//Attacking.cs
	public void EndWholeRound()
	{
		SyncLocalPlayerProgress();
	}
	
	/// <summary>
	/// The skill and player arguments are not used; any finished skill simply triggers a progress
	/// sync.
	/// </summary>
	public void EndUseSkillEvent(ActiveSkill activeSkill, PlayerMonsterInstance playerMonsterInstance)
	{
		SyncLocalPlayerProgress();
	}	
	
	public void GameOverEvent()
	{
		// Death and revival are only broadcast while the lobby room exists.
		if(!isOfflineMode)
		{
			SyncLocalPlayerGameState(MPGame.PlayerGameState.Dead);
		}
	}
	
	public void RetrySuccessEvent()
	{
		if(!isOfflineMode)
		{
			SyncLocalPlayerGameState(MPGame.PlayerGameState.Alive);
		}
	}

	/// <summary>
	/// The save arguments are ignored; every restore save also persists the game room.
	/// </summary>
	public void SaveEvent(int[] saveArray, ref int saveCounter)
	{
		SaveGame();
	}

	public void CoopPlayerEndUseSkill()
	{
		// Moves every connected player to MoveGemStart locally before telling peers.
		// ReceiveCoopSkillEnd applies the same change, so both sides agree, and disconnected
		// players keep their status.
		IList<MPRoomPlayer> roomPlayers = gameRoom.GetPlayerList();
		foreach(MPRoomPlayer roomPlayer in roomPlayers)
		{
			if(roomPlayer == null)
				continue;
			if(roomPlayer.coopPlayerStatus != MPGame.CoopPlayerStatus.Disconnected)
				roomPlayer.coopPlayerStatus = MPGame.CoopPlayerStatus.MoveGemStart;
		}

		MPLobbyLogic.GetInstance().SendGame_SyncPlayerCoopSkillEnd();
	}

	public void CoopPlayerLockEnemy(int lockIndex)
	{
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerMonsterLocked(lockIndex);
	}

	public void CoopPlayerStatusUpdate(MPGame.CoopPlayerStatus status)
	{
		// Sends only when the local status actually changes; a repeated status, or a missing local
		// player, returns without sending.
		MPRoomPlayer roomPlayer = GetInstance().gameRoom.GetPlayerByUid(Game.runtimeData.user.uid);
		if(roomPlayer != null && roomPlayer.coopPlayerStatus != status)
		{
			roomPlayer.coopPlayerStatus = status;
		}
		else
		{
			return ;
		}
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerStatusChanged(status);

	}

	public void SendEmojiIcon(int playerIndex, int iconIndex)
	{
		MPLobbyLogic.GetInstance().SendGame_EmojiIcon(playerIndex,iconIndex);
	}

	public void CoopPlayerFinalHealAmount(int healAmount)
	{
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerFinalHealAmount(healAmount);
	}

	public void CoopPlayerHealAmountUpdate(int healAmount)
	{
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerHealAmountUpdate(healAmount);
	}

	/// <summary>
	/// The attack payload is passed through as raw bytes; ReceiveCoopPlayerAtkValueChagne parses it
	/// on the other side.
	/// </summary>
	public void CoopPlayerAtkDamageUpdate(byte[] atkValue)
	{
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerAtkValueUpdate(atkValue);
	}

	public void CoopPlayerUseSkill(int monsterArray,int skillIndex,string elementList,int randomSeed,string lv2Gem,int restoreGameplaySeed)
	{
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerUseSkillUpdate(monsterArray, skillIndex, elementList, randomSeed, lv2Gem,restoreGameplaySeed);
	}

	public void CoopPlayerSendHostData(byte[] playerInfo)
	{
		MPLobbyLogic.GetInstance().SendGame_CoopHostPlayerData(playerInfo);
	}

	public void CoopPlayerSendFullChargeData(byte[] fullChargeInfo)
	{
	}

	public void CoopSendPlayerStatus(byte[] statusInfo)
	{
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerStatus(statusInfo);
	}

	public void CoopSendStart()
	{
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerRoundStart();
	}

	public void CoopSendRoundStartSkillWait()
	{
		MPLobbyLogic.GetInstance().SendGame_CoopPlayerRoundStartSkillWait();
	}

	public void GameRetryAndReportToServer(Action onSuccess, Action onInsufficentDiamond)
	{
		// Asks the server to retry the floor for the whole game room, using the game room rather
		// than the waiting room, since the lobby room may be gone. The coop-mode fallback of
		// GetCurrentFloorData is not repeated here.
		MPDebugger.Log("GameRetryAndReportToServer");

		IList<MPRoomPlayer> playerList = gameRoom.GetPlayerList();
		
		MPGame.MultiplayBaseOption gameOption = new MPGame.MultiplayBaseOption();
		gameOption.gameId = gameRoom.gamePlayId;
		gameOption.gameMode = gameRoom.gameMode;
		gameOption.maxPlayers = gameRoom.maxPlayers;
		gameOption.numPlayers = gameRoom.PlayerCount();
		gameOption.roomName = gameRoom.roomPid;
		gameOption.roomOwnerUids = gameRoom.masterPlayer.uidAsInt;
		gameOption.staminaOption = gameRoom.staminaOption;
		gameOption.teamMode = gameRoom.teamMode;
		
		// The player lists are parallel: the uid, token and team entries at one index describe the
		// same player.
		foreach(MPRoomPlayer roomPlayer in playerList)
		{
			gameOption.playerUids.Add(roomPlayer.uidAsInt);
			gameOption.playerTokens.Add(roomPlayer.token);
			if(gameRoom.teamMode == MPGame.TeamMode.Fields)
			{
				gameOption.playerTeams.Add(roomPlayer.team);
				gameOption.playerHelpers.Add(roomPlayer.helper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.HostTeam)
			{
				gameOption.playerTeams.Add(gameRoom.masterTeam);
				gameOption.playerHelpers.Add(gameRoom.masterHelper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.SuggestTeam)
			{
				gameOption.playerTeams.Add(gameRoom.suggestedTeam);
				gameOption.playerHelpers.Add(gameRoom.suggestedHelper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.CoopSplit)
			{
				gameOption.playerTeams.Add(gameRoom.coopTeam);
				gameOption.playerHelpers.Add(gameRoom.coopHelper);
			}
		}
		Game.RetryCurrentFloor(onSuccess, onInsufficentDiamond, gameOption);
	}
	
	public void GameFailedAndReportToServer()
	{
		// Reports a failed floor with every player's final stats from the game room, then leaves
		// gameplay as not completed without waiting for the server.
		MPDebugger.Log("GameFailedAndReportToServer");

		IList<MPRoomPlayer> playerList = gameRoom.GetPlayerList();
		
		MPGame.MultiplayCompleteOption gameOption = new MPGame.MultiplayCompleteOption();
		gameOption.gameId = gameRoom.gamePlayId;
		gameOption.gameMode = gameRoom.gameMode;
		gameOption.maxPlayers = gameRoom.maxPlayers;
		gameOption.numPlayers = gameRoom.PlayerCount();
		gameOption.roomName = gameRoom.roomPid;
		gameOption.roomOwnerUids = gameRoom.masterPlayer.uidAsInt;
		gameOption.staminaOption = gameRoom.staminaOption;
		gameOption.teamMode = gameRoom.teamMode;
		gameOption.handicapMode = handicapMode;
		
		foreach(MPRoomPlayer roomPlayer in playerList)
		{
			gameOption.playerUids.Add(roomPlayer.uidAsInt);
			gameOption.playerTokens.Add(roomPlayer.token);
			gameOption.playerCompleteTimeInSeconds.Add(roomPlayer.completeTime);
			gameOption.playerMaxDamage.Add(roomPlayer.maxDamage);
			gameOption.playerMoveGemRounds.Add(roomPlayer.moveGemRound);
			gameOption.playerProgresses.Add(roomPlayer.gameProgress);
            gameOption.playerAverageCombo.Add(roomPlayer.averageCombo);
			gameOption.playerRealTimeInSeconds.Add(roomPlayer.realTime);
			gameOption.playerTimeFlags.Add(roomPlayer.timeFlag);
			// Per-player handicap modes are sent only when handicap is enabled; otherwise each
			// player is reported as NORMAL, which keeps the list the same length as the uids.
			if(isHandicapModeEnabled)
				gameOption.playerHandicapModes.Add(roomPlayer.handicapMode);
			else
				gameOption.playerHandicapModes.Add(MPGame.HandicapMode.NORMAL);
			if(gameRoom.teamMode == MPGame.TeamMode.Fields)
			{
				gameOption.playerTeams.Add(roomPlayer.team);
				gameOption.playerHelpers.Add(roomPlayer.helper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.HostTeam)
			{
				gameOption.playerTeams.Add(gameRoom.masterTeam);
				gameOption.playerHelpers.Add(gameRoom.masterHelper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.SuggestTeam)
			{
				gameOption.playerTeams.Add(gameRoom.suggestedTeam);
				gameOption.playerHelpers.Add(gameRoom.suggestedHelper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.CoopSplit)
			{
				gameOption.playerTeams.Add(gameRoom.coopTeam);
				gameOption.playerHelpers.Add(gameRoom.coopHelper);
			}
		}

		// The server callback is empty, and ExitGamePlay(false) runs right after the request is
		// issued.
		Game.FailCurrentFloor(delegate{} , gameOption);

		ExitGamePlay(false);
	}
	
	public void GameCompletedAndReportToServer(bool isCompleted = true)
	{

		// Reports the end of the floor with every player's stats. A false argument marks the
		// report as a give-up.
		MPDebugger.Log("GameCompleted: " + isCompleted);

		IList<MPRoomPlayer> playerList = gameRoom.GetPlayerList();
		
		MPGame.MultiplayCompleteOption gameOption = new MPGame.MultiplayCompleteOption();
		gameOption.gameId = gameRoom.gamePlayId;
		gameOption.gameMode = gameRoom.gameMode;
		gameOption.maxPlayers = gameRoom.maxPlayers;
		gameOption.numPlayers = gameRoom.PlayerCount();
		gameOption.roomName = gameRoom.roomPid;
		gameOption.roomOwnerUids = gameRoom.masterPlayer.uidAsInt;
		gameOption.staminaOption = gameRoom.staminaOption;
		gameOption.teamMode = gameRoom.teamMode;
		gameOption.handicapMode = handicapMode;
		gameOption.isGiveUp = !isCompleted;
		
		foreach(MPRoomPlayer roomPlayer in playerList)
		{
			gameOption.playerUids.Add(roomPlayer.uidAsInt);
			gameOption.playerTokens.Add(roomPlayer.token);
			gameOption.playerCompleteTimeInSeconds.Add(roomPlayer.completeTime);
			gameOption.playerMaxDamage.Add(roomPlayer.maxDamage);
			gameOption.playerMoveGemRounds.Add(roomPlayer.moveGemRound);
			gameOption.playerProgresses.Add(roomPlayer.gameProgress);
            gameOption.playerAverageCombo.Add(roomPlayer.averageCombo);
			gameOption.playerRealTimeInSeconds.Add(roomPlayer.realTime);
			gameOption.playerTimeFlags.Add(roomPlayer.timeFlag);
			if(isHandicapModeEnabled)
				gameOption.playerHandicapModes.Add(roomPlayer.handicapMode);
			else
				gameOption.playerHandicapModes.Add(MPGame.HandicapMode.NORMAL);
			if(gameRoom.teamMode == MPGame.TeamMode.Fields)
			{
				gameOption.playerTeams.Add(roomPlayer.team);
				gameOption.playerHelpers.Add(roomPlayer.helper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.HostTeam)
			{
				gameOption.playerTeams.Add(gameRoom.masterTeam);
				gameOption.playerHelpers.Add(gameRoom.masterHelper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.SuggestTeam)
			{
				gameOption.playerTeams.Add(gameRoom.suggestedTeam);
				gameOption.playerHelpers.Add(gameRoom.suggestedHelper);
			}
			else if(gameRoom.teamMode == MPGame.TeamMode.CoopSplit)
			{
				gameOption.playerTeams.Add(gameRoom.coopTeam);
				gameOption.playerHelpers.Add(gameRoom.coopHelper);
			}
		}

		// When the server confirms, the story view plays with the completion lists and its
		// completion action then opens the result view.
		Game.ClearCurrentFloor( delegate() {
			View.ViewData viewData = new View.ViewData();

			System.Action resultCompleteCallback = delegate() {
				ViewController.SwitchView(ViewIndex.WORLDMAP_GAME_PLAY_RESULT);
			};
			
			viewData.setParamObject("KEY_AVG_LIST", Game.runtimeData.floorCompleteAVGs);
			viewData.setParamObject("KEY_AVG_ON_COMPLETE_ACTION", resultCompleteCallback);
			
			//result
			ViewController.SwitchView(ViewIndex.WORLDMAP_AVG, viewData);
		} , GetInstance().isMultiplay, gameOption);

		// Runs right after the request is issued, not inside the callback.
		ExitGamePlay(true);
	}

	public void ReceiveSyncFloorDataMessage( byte[] bytes )
	{
		// Handles the master's floor-data packet, but only while this client waits for floor data;
		// packets arriving in any other state are dropped.
		if(gameRoom != null && mainPlayer.playerStatusDetails == MPGame.PlayerStatus.WaitingFloorData )
		{
			byte headerByte = bytes[0];

			if(headerByte == (byte)MPGame.FloorDataByteType.FloorDataByte)
            {

				// Strips the header byte; for example, a 201-byte packet leaves 200 zipped bytes
				// to unzip.
				byte[] data = new byte[bytes.Length - 1];
				Array.Copy(bytes, 1, data, 0, bytes.Length - 1);

				string jsonString = MPGame.Common.Unzip(data);
				
				GameJSON.FloorEnter.Data uniqueData = (GameJSON.FloorEnter.Data)JsonFx.Json.JsonReader.Deserialize(jsonString, typeof(GameJSON.FloorEnter.Data));

				// The team is set before the floor data, since SetCurrentFloorData reads the
				// current team's cards for bundle preloading.
				SetCurrentTeam();
				SetCurrentFloorData(uniqueData);

				WorldMap_HelperSelection_View._storedPosition = 0;
				Core.gamePlayDataReady = true;
			}
			else if(headerByte == (byte)MPGame.FloorDataByteType.SetInvalid)
			{
				// The SetInvalid packet carries the master's error text, and this client fails the
				// launch the same way the master did.
				byte[] data = new byte[bytes.Length - 1];
				Array.Copy(bytes, 1, data, 0, bytes.Length - 1);
				string errorMessage = MPGame.Common.BinaryToString(data);

				Game.runtimeData.enterGameplayLoadingFlag = false;
				Game.NetworkCompleted();
				MPLobbyLogic.GetInstance().OnLaunchGameFailed(MPGame.FailReason.SomeoneIsInvalid, errorMessage );
				EnterGamePlayFailed(MPGame.FailReason.SomeoneIsInvalid);
			}
		}
	}

	//Received by all
	public void ReceiveSyncPlayerAttackMessage(int playerUid, byte[] content)
	{
		// Applies a peer's mid-battle progress: the display is updated straight from the message,
		// then the peer's stored stats are overwritten.
		MPGame.PlayerAttackMessage playerAttackMessage = (MPGame.PlayerAttackMessage)MPGame.Common.DeserializeMsg<MPGame.PlayerAttackMessage>(content);
        
        if(GameplayMultiPlayController.instance != null)
            {
				// The display uses the larger of the peer's gameplay and wall times, with victory
				// false and a wave combo of 0.
				float runTime = playerAttackMessage.time > playerAttackMessage.realTime ? playerAttackMessage.time : playerAttackMessage.realTime;
                GameplayMultiPlayController.instance.UpdateProgress(playerUid, playerAttackMessage.progress, 
					playerAttackMessage.avgCombo, playerAttackMessage.hpPercentage, runTime, false, 0);
				GameplayMultiPlayController.instance.DisplayComboEffect(playerUid, playerAttackMessage.combo );
            }

		if(gameRoom != null)
		{
			MPRoomPlayer roomPlayer = gameRoom.GetPlayerByUid(playerUid);
			if(roomPlayer != null)
			{
				roomPlayer.moveGemRound = playerAttackMessage.moveGemRound;
				roomPlayer.hpPercentage = playerAttackMessage.hpPercentage;
                roomPlayer.averageCombo = playerAttackMessage.avgCombo;
				roomPlayer.timeFlag = playerAttackMessage.timeFlag;
				roomPlayer.realTime = playerAttackMessage.realTime;
				roomPlayer.completeTime = playerAttackMessage.time;
				roomPlayer.waveCombo = playerAttackMessage.waveCombo;
				
				// Stored progress only moves forward. If 0.6 is stored and a late message says
				// 0.5, 0.6 stays, so a delayed packet cannot roll a peer back.
				if(playerAttackMessage.progress > roomPlayer.gameProgress)
				{
					roomPlayer.gameProgress = playerAttackMessage.progress;
				}
				
			}
		}
	}
	
	public void ReceiveSyncPlayerRandomSkillTriggeredMessage(int playerUid, byte[] content)
	{
		if(gameRoom != null)
		{
			MPRoomPlayer roomPlayer = gameRoom.GetPlayerByUid(playerUid);
			if(roomPlayer != null)
			{
				// The skill index is read from the first four bytes of the payload.
				int skillIndex = BitConverter.ToInt32(content, 0);

                if(GameplayMultiPlayController.instance != null)
                {
                    GameplayMultiPlayController.instance.DisplayExtraSkillEffect(playerUid, skillIndex);
                }
			}
		}
	}
	
	public void ReceivePlayerGameStateMessage(int playerUid, byte[] content)
	{
		if(gameRoom != null)
		{
			MPRoomPlayer roomPlayer = gameRoom.GetPlayerByUid(playerUid);
			
			// Messages tagged with another gamePlayId, such as leftovers from an earlier match,
			// are ignored.
			MPGame.GamePlayerStateMessage playerGameStateMessage = (MPGame.GamePlayerStateMessage)MPGame.Common.DeserializeMsg<MPGame.GamePlayerStateMessage>(content);

			if(playerGameStateMessage.gameId != gameRoom.gamePlayId)
			{
				return;
			}
		
			if(roomPlayer != null)
			{
				MPGame.PlayerGameState gameState = (MPGame.PlayerGameState)playerGameStateMessage.playerState;
				roomPlayer.moveGemRound = playerGameStateMessage.moveGemRound;
				roomPlayer.hpPercentage = playerGameStateMessage.hpPercentage;
                roomPlayer.averageCombo = playerGameStateMessage.combo;
				roomPlayer.realTime = playerGameStateMessage.realTime;
				roomPlayer.timeFlag = playerGameStateMessage.timeFlag;
				roomPlayer.waveCombo = playerGameStateMessage.waveCombo;
				// The display time is the larger of complete time and real time, as in the local
				// sync methods.
				float runTime = playerGameStateMessage.completeTime > playerGameStateMessage.realTime ? playerGameStateMessage.completeTime :playerGameStateMessage.realTime;
				// Only victory stores the complete time, max damage and full progress; death and
				// revival change only the dead marker and the display.
				if(gameState == MPGame.PlayerGameState.Victory)
				{
					//completeTime: from message
					//gameProgress: 1
					roomPlayer.completeTime = playerGameStateMessage.completeTime;
					roomPlayer.gameProgress = 1.0f;
					roomPlayer.isVictory = true;
					roomPlayer.maxDamage = playerGameStateMessage.maxDamage;
                    if(GameplayMultiPlayController.instance != null)
                    {
                        GameplayMultiPlayController.instance.SetPlayerDeadStatus(playerUid, false);
                        GameplayMultiPlayController.instance.UpdateProgress(roomPlayer.uidAsInt, roomPlayer.gameProgress, 
						roomPlayer.averageCombo, roomPlayer.hpPercentage, runTime, true, roomPlayer.waveCombo);
                    }
				}
				else if(gameState == MPGame.PlayerGameState.Dead)
				{
                    if(GameplayMultiPlayController.instance != null)
                    {
						
                        GameplayMultiPlayController.instance.SetPlayerDeadStatus(playerUid, true);
                        GameplayMultiPlayController.instance.UpdateProgress(roomPlayer.uidAsInt, roomPlayer.gameProgress, 
						roomPlayer.averageCombo, roomPlayer.hpPercentage,runTime, false, roomPlayer.waveCombo);
                    }
				}
				else if(gameState == MPGame.PlayerGameState.Alive)
				{
                    if(GameplayMultiPlayController.instance != null)
                    {
                        GameplayMultiPlayController.instance.SetPlayerDeadStatus(playerUid, false);
                        GameplayMultiPlayController.instance.UpdateProgress(roomPlayer.uidAsInt, roomPlayer.gameProgress, 
						roomPlayer.averageCombo, roomPlayer.hpPercentage, runTime, false, roomPlayer.waveCombo);
                    }
				}
			}
		}
	}
	//////////////////// Coop Mode Protocol///////////////////
	/////////////////////////////////////////////////////////
	public void ReceiveCoopSkillEnd()
	{
		// Mirrors CoopPlayerEndUseSkill for a peer's message: connected players return to
		// MoveGemStart, then the coop controller ends the active skill.
		if(gameRoom != null)
		{
			IList<MPRoomPlayer> roomPlayers = gameRoom.GetPlayerList();
			foreach(MPRoomPlayer roomPlayer in roomPlayers)
			{
				if(roomPlayer == null)
					continue;
				if(roomPlayer.coopPlayerStatus != MPGame.CoopPlayerStatus.Disconnected)
					roomPlayer.coopPlayerStatus = MPGame.CoopPlayerStatus.MoveGemStart;
			}
			CoopModeController.instance.EndSkillActive();
		}
	}

	public void ReceiveEmojiIcon(byte[] content)
	{
		if(gameRoom != null)
		{
			// The payload is "playerIndex|emojiIndex" as text.
			string strBuffer = MPGame.Common.BinaryToString(content);
			string[] strArray = MParser.ParseToStringArray(ref strBuffer,'|');

			int playerIndex = MParser.ArrayItemParseToInt(ref strArray,0);
			int emojiIndex = MParser.ArrayItemParseToInt(ref strArray,1);
			CoopModeController.instance.ReceiveEmojiIcon(playerIndex,emojiIndex);
		}
	}

	public void ReceiveCoopMonsterLocked(byte[] content)
	{
		if(gameRoom != null)
		{
			// The lock index is the first four bytes of the payload.
			int lockIndex = BitConverter.ToInt32(content,0);
			Debug.Log("lock index = " + lockIndex);
			CoopModeController.instance.LockEnemy(lockIndex);
		}
	}

	public void ReceiveCoopHealUpdate(byte[] content)
	{
		if(gameRoom != null)
		{
			Debug.Log("Receive coop heal update");
			int healValue = BitConverter.ToInt32(content,0);
			CoopModeController.instance.HealValueUpdate(healValue);
		}
	}

	public void ReceiveCoopFinalHealValue(byte[] content)
	{
		if(gameRoom != null)
		{
			Debug.Log("Receive Final !!! coop heal update");
			int healValue = BitConverter.ToInt32(content,0);
			CoopModeController.instance.HealFinalValue(healValue);
		}
	}

	public void ReceiveCoopPlayerAtkValueChagne(int actorId,byte[] content)
	{

		if(gameRoom != null)
		{
			Debug.Log("Receive coop player atk value change entered");

			// The payload is text in '#' fields: 0 the damage per slot, 1 full-charge flags, 2
			// virtual full-charge flags (both '|' lists), 3 the combo, 4 a bullet-time index, 5
			// and 6 counter strings, and 7 a shield state.
			string strBuffer = MPGame.Common.BinaryToString(content);
			string[] strArray = strBuffer.Split('#');
			string rawDamageString = MParser.ArrayItemParseToString(ref strArray,0);
			string[] damageValue = rawDamageString.Split('|');
			for(int number = 0; number < damageValue.Length; number++)
			{
				int value = MParser.ParseToInt(ref damageValue[number]);
				if(CoopModeController.instance != null && CoopModeController.instance.coopPlayerDamage != null && number < CoopModeController.instance.coopPlayerDamage.Length)
				{
					// Damage is added to the slot with the same index; zeros and indexes past the
					// array are skipped.
					if(value != 0)
						CoopModeController.instance.coopPlayerDamage[number] += value;

				}
			}

			string rawFullChargeString = MParser.ArrayItemParseToString(ref strArray,1);
			string[] fullChargeValue = rawFullChargeString.Split('|');
			for(int number = 0; number < fullChargeValue.Length; number++)
			{
				string strValue = fullChargeValue[number];
				bool uintValue = MParser.ParseToBool(ref strValue);
				// Flags are only ever set to true here; a false entry never clears one already
				// set.
				if(uintValue == true && Labyrinth.protectedData.fullCharge != null && number < Labyrinth.protectedData.fullCharge.Length)
					Labyrinth.protectedData.fullCharge[number] = uintValue;
			}

			//send virtual full charge value
			string rawVfcValue = MParser.ArrayItemParseToString(ref strArray,2);
			string[] vfcValue = rawVfcValue.Split('|');
			for(int number = 0; number < vfcValue.Length; number++)
			{
				string strValue = vfcValue[number];
				bool uintValue = MParser.ParseToBool(ref strValue);
				if(uintValue == true && Labyrinth.protectedData.isVirtualFullCharge != null && number < Labyrinth.protectedData.isVirtualFullCharge.Length)
					Labyrinth.protectedData.isVirtualFullCharge[number] = uintValue;
			}


			// The combo is stored on the sender, found by actor id, and shown in the info text and
			// on that player's coop slot.
			int comboValue = MParser.ArrayItemParseToInt(ref strArray,3);
			MPRoomPlayer roomPlayer = GetInstance().gameRoom.GetPlayerByActorId(actorId);
			if(roomPlayer != null)
			{
				roomPlayer.waveCombo = comboValue;
				CoopModeController.instance.InfoTextUpdate(Locale.t("COOP_3",new object[4] {"@name",roomPlayer.name,"@numCombo",comboValue}));
				CoopModeController.instance.SetComboText(roomPlayer.waveCombo,roomPlayer.coopPlayerIndex);
			}

			int bulletTimeIndex = MParser.ArrayItemParseToInt(ref strArray,4);
			string bulletTimeCounter = MParser.ArrayItemParseToString(ref strArray,5);
			string receiveInfoCounter = MParser.ArrayItemParseToString(ref strArray,6);
			int shieldState = MParser.ArrayItemParseToInt(ref strArray,7);
			CoopModeController.instance.UpdateCoopPlayerInfo(actorId,bulletTimeIndex,bulletTimeCounter,receiveInfoCounter,shieldState);
		}
	}

	public void ReceiveCoopPlayerUseSkill(int playerUid,byte[] skillInfo)
	{
		Debug.Log("enter receive coop player use skill");
		// The payload is '|' text: skill index, array count, element string, random seed, level-2
		// gem string and save value, in that order.
		string strBuffer = MPGame.Common.BinaryToString(skillInfo);
		Debug.Log("combine info output string is " + strBuffer);
		string[] strArray = strBuffer.Split('|');
		foreach(string a in strArray)
		{
			Debug.Log("output string is " + a);
		}
		int skillIndex = MParser.ArrayItemParseToInt(ref strArray,0);
		int arrayCount = MParser.ArrayItemParseToInt(ref strArray,1);
		string elementString = MParser.ArrayItemParseToString(ref strArray,2);
		int randomSeed = MParser.ArrayItemParseToInt(ref strArray,3);
		string lv2GemString = MParser.ArrayItemParseToString(ref strArray,4);
		int save = MParser.ArrayItemParseToInt(ref strArray,5);
		// The actor id stays 0 when the uid is not in the game room, and the data is still passed
		// on.
		int actorId = 0;
		MPRoomPlayer roomPlayer = gameRoom.GetPlayerByUid(playerUid);
		if(roomPlayer != null)
		{
			actorId = roomPlayer.actorId;
		}
		Debug.Log("receive coop player use skill \n element string is " + elementString + "\n random seed:" + randomSeed);
		CoopModeController.instance.ReciveActivateActiveSkillData(actorId,skillIndex,arrayCount,elementString,randomSeed,lv2GemString,save);
	}

	public void ReceiveCoopPlayerStatus(int playerUid,byte[] statusInfo)
	{
		if(gameRoom != null)
		{
			// The payload is "uid|status"; a uid of 0 or less, or an empty payload, changes
			// nothing.
			string strBuffer = MPGame.Common.BinaryToString(statusInfo);
			if(!string.IsNullOrEmpty(strBuffer))
			{
				string[] strArray = strBuffer.Split('|');
				int uid = MParser.ArrayItemParseToInt(ref strArray,0);
				int statusIndex = MParser.ArrayItemParseToInt(ref strArray,1);
				if(uid > 0)
				{
					MPRoomPlayer roomPlayer = gameRoom.GetPlayerByUid(uid);
					if(roomPlayer != null)
					{
						// The number is cut to a byte before becoming the enum, so only its low 8
						// bits count.
						roomPlayer.coopPlayerStatus = (MPGame.CoopPlayerStatus)((byte)statusIndex);
					}
				}
			}
		}
	}

	public void ReceiveCoopRoundStartUseSkill(int playerUid)
	{
		if(gameRoom != null)
		{
			CoopModeController.instance.WaitSkillFinish();
		}
	}
	
	public void ReceiveCoopHostPlayerInfo(int playerUid,byte[] hostInfo)
	{
		// Applies the host's coop state. The payload has ten '#' fields: HP bits, skill levels,
		// skill speeds, wave, custom state, rarity change, resource ids, monster ids and combo.
		if(gameRoom != null)
		{			
			int actorId = 0;
			MPRoomPlayer roomPlayer = gameRoom.GetPlayerByUid(playerUid);
			if(roomPlayer != null)
			{
				actorId = roomPlayer.actorId;
			}

			string strBuffer = MPGame.Common.BinaryToString(hostInfo);
			string[] strArray =strBuffer.Split('#');

			//segment a
			int arrayHp = MParser.ArrayItemParseToInt(ref strArray,0);
			// HP travels as the int bit pattern of a float and is turned back into a float here.
			float parserHp = OBDEZA.MxByte4.IntToFloat(arrayHp);
			string strSkillLevel = MParser.ArrayItemParseToString(ref strArray,1);
			string[] arrayLevel = strSkillLevel.Split('|');

			//segment b
			string strSkillSpd = MParser.ArrayItemParseToString(ref strArray,2);
			string[] arraySpd = strSkillSpd.Split('|');

			//segment c
			int logWave = MParser.ArrayItemParseToInt(ref strArray,3);
			// Follows the host to a later wave. For example, locally at wave 2 with the host at 4,
			// the game moves once to the next wave and then sets the index to 4 directly.
			if(logWave > Game.runtimeData.currentWaveIndex)
			{
				Game.getInstance().MoveToNextWave();
				Game.SetCurrentWaveIndex(logWave);
				Labyrinth.protectedData.currentBattleZoneIndex = Game.runtimeData.currentWaveIndex;
			}

			int[] customState = MParser.ArrayItemParseToIntArray(ref strArray, 4, ',');

			int modifyRarity = MParser.ArrayItemParseToInt(ref strArray, 5);
			string[] modifyRarityValue = MParser.ArrayItemParseToStringArray(ref strArray, 6, '|');

			//segment d
			string[] resIdArray = MParser.ArrayItemParseToStringArray(ref strArray, 7, '|');
			int[] monsterIdArray = MParser.ArrayItemParseToIntArray(ref strArray, 8, ',');

			//segment e
			int comboCount = MParser.ArrayItemParseToInt(ref strArray,9);
			CoopModeController.instance.RecivePlayerData(actorId,parserHp,arrayLevel,arraySpd,customState,modifyRarity,
			                                             modifyRarityValue,resIdArray,monsterIdArray,comboCount);
		}
	}

	public void ReceiveCoopPlayerStatusChange(int playerUid,byte[] content)
	{
		if(gameRoom != null)
		{
			MPRoomPlayer roomPlayer = gameRoom.GetPlayerByUid(playerUid);
			if(roomPlayer != null)
			{
				// The status is the first four bytes read as an int and cut to a byte, as in
				// ReceiveCoopPlayerStatus.
				roomPlayer.coopPlayerStatus = (MPGame.CoopPlayerStatus)((byte)BitConverter.ToInt32(content,0));
			}
		}
	}



	#endregion

    #region onMsg
    public void HandleNotification(MNotificationIndex notificationID, object sender = null, object userInfo = null)
    {
        // Both game over and successful retry run RegisterEventListener again, which adds the
        // battle event handlers once more.
        if(notificationID == MNotificationIndex.GAME_OVER)
        {
            RegisterEventListener();
        }
        else if(notificationID == MNotificationIndex.RETRY_SUCCESS)
        {
            RegisterEventListener();
        }
    }
    #endregion
}
