using System;

/// <summary>
/// A player in a room as this client sees them: the network actor, the profile shown in the
/// lobby, the status the player publishes (playerStatusDetails, handicap, co-op index) and,
/// during a game, the progress the others report. The status setters of the local player publish
/// the new status to the room.
/// </summary>
public partial class MPRoomPlayer
{
	/// <summary>
	/// Which published properties changed (bits, as MPGame.PlayerProperty).
	/// </summary>
	[Flags]
	public enum PropertyType
	{
		PlayerStatus = (int)MPGame.PlayerProperty.Status,
		HandicapOption = (int)MPGame.PlayerProperty.HandicapMode,
		CoopPlayerIndex = (int)MPGame.PlayerProperty.CoopPlayerIndex,
	}

	// --- network identity ---
	public int actorId;
	public string pid = string.Empty;
	public bool isMasterClient;
	public bool isLocal;

	// --- profile ---
	public string name = string.Empty;
	public string iconUrl = string.Empty;
	public string token = string.Empty;
	public int level;
	public int monsterID;
	public int monsterLevel;
	public int monsterRefineLevel;
	public int monsterSkillLevel;
	public int monsterSkinId;
	public byte[] teamAsByteArray;
	public byte[] helperAsByteArray;
	// Colour index the lobby gives the player (CoopPlay_Lobby_View).
	public int displayColor;

	// --- published state ---
	public bool isReady;
	public MPGame.PlayerStatus playerStatusDetails = MPGame.PlayerStatus.NotReady;
	public MPGame.HandicapMode handicapMode = MPGame.HandicapMode.NORMAL;
	public MPGame.CoopPlayerStatus coopPlayerStatus = MPGame.CoopPlayerStatus.NotReady;
	public int coopPlayerIndex;

	// --- game progress ---
	public float gameProgress;
	public float averageCombo;
	public int moveGemRound;
	public float hpPercentage = 1f;
	public float realTime;
	public float completeTime;
	public long maxDamage;
	public int timeFlag;
	public int waveCombo;
	public bool isVictory;

	private Team _team;
	private Helper _helper;

	/// <summary>
	/// The game uid (the Pid without its prefix).
	/// </summary>
	public string uid
	{
		get { return MPPlayer.PidToUid(pid); }
	}

	public int uidAsInt
	{
		get
		{
			int value;
			return int.TryParse(uid, out value) ? value : 0;
		}
	}

	/// <summary>
	/// The player's own team (built from teamAsByteArray); not part of the saved game room.
	/// </summary>
	public Team team
	{
		get
		{
			if (_team == null && teamAsByteArray != null && teamAsByteArray.Length > 0)
			{
				_team = new Team(teamAsByteArray);
			}
			return _team;
		}
	}

	public Helper helper
	{
		get { return _helper; }
	}

	public void SetTeam(byte[] teamBytes)
	{
		teamAsByteArray = teamBytes;
		_team = null;
	}

	public void setIsLoadingGame()
	{
		_SetStatus(MPGame.PlayerStatus.LoadingGame);
	}

	public void setIsWaitingFloorData()
	{
		_SetStatus(MPGame.PlayerStatus.WaitingFloorData);
	}

	public void setIsGettingFloorData()
	{
		_SetStatus(MPGame.PlayerStatus.GettingFloorData);
	}

	public void setIsReadyToStart()
	{
		_SetStatus(MPGame.PlayerStatus.WaitingToStart);
	}

	public void setGameStarted()
	{
		_SetStatus(MPGame.PlayerStatus.Started);
	}

	/// <summary>
	/// Back in the lobby after a game: not ready, progress cleared.
	/// </summary>
	public void setBackToLobby()
	{
		isReady = false;
		gameProgress = 0f;
		averageCombo = 0f;
		moveGemRound = 0;
		hpPercentage = 1f;
		realTime = 0f;
		completeTime = 0f;
		maxDamage = 0;
		timeFlag = 0;
		waveCombo = 0;
		isVictory = false;
		coopPlayerStatus = MPGame.CoopPlayerStatus.NotReady;
		_SetStatus(MPGame.PlayerStatus.NotReady);
	}

	private void _SetStatus(MPGame.PlayerStatus status)
	{
		playerStatusDetails = status;
		if (isLocal)
		{
			MPLobbyLogicInternal lobby = MPLobbyLogicInternal.GetExistInstance();
			if (lobby != null && lobby.IsInRoom())
			{
				lobby.SendLobby_PlayerStatusChanged(status);
			}
		}
	}

	/// <summary>
	/// A copy for the game room (progress kept apart from the waiting room's player).
	/// </summary>
	public MPRoomPlayer Clone()
	{
		MPRoomPlayer copy = (MPRoomPlayer)MemberwiseClone();
		return copy;
	}
}
