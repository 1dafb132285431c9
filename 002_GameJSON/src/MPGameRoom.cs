using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game being played, taken from the waiting room when it loads: the settings and the
/// players (copies, so their progress is kept apart), the players the server accepted
/// (candidates), and the start time. It is saved as JSON (Serialize / MPWaitingRoom.Deserialize)
/// so that a game cut off can be resumed; teams and helpers are not part of the saved text.
/// </summary>
public class MPGameRoom
{
	public string roomPid = string.Empty;
	public MPGame.GameMode gameMode;
	public MPGame.TeamMode teamMode;
	public MPGame.StaminaOption staminaOption = MPGame.StaminaOption.Normal;
	public int maxPlayers;
	public int floorId;
	public int gamePlayId;
	// DateTime ticks when the game started (0 before).
	public long startTime;
	public int timeFlag;
	public int masterActorId;
	public byte[] masterTeamBytes;
	public List<MPRoomPlayer> players = new List<MPRoomPlayer>();
	public List<int> candidateUids = new List<int>();

	private Team _masterTeam;
	private Helper _masterHelper;
	private Team _suggestedTeam;
	private Helper _suggestedHelper;
	private Team _coopTeam;
	private Helper _coopHelper;

	public MPGameRoom()
	{
	}

	public MPGameRoom(MPWaitingRoom room)
	{
		roomPid = room.roomPid;
		gameMode = room.gameMode;
		teamMode = room.teamMode;
		staminaOption = room.staminaOption;
		maxPlayers = room.maxPlayers;
		floorId = room.floorId;
		gamePlayId = room.gamePlayId;
		_masterTeam = room.masterTeam;
		_masterHelper = room.masterHelper;
		_suggestedTeam = room.suggestedTeam;
		_suggestedHelper = room.suggestedHelper;
		_coopTeam = room.coopTeam;
		_coopHelper = room.coopHelper;
		masterTeamBytes = room.masterTeam != null ? room.masterTeam.ToByteArray() : null;
		MPRoomPlayer master = room.masterPlayer;
		masterActorId = master != null ? master.actorId : 0;
		foreach (MPRoomPlayer player in room.GetPlayerList())
		{
			players.Add(player.Clone());
		}
	}

	public Team masterTeam
	{
		get
		{
			if (_masterTeam == null && masterTeamBytes != null && masterTeamBytes.Length > 0)
			{
				_masterTeam = new Team(masterTeamBytes);
			}
			return _masterTeam;
		}
	}

	public Helper masterHelper
	{
		get { return _masterHelper; }
	}

	public Team suggestedTeam
	{
		get { return _suggestedTeam; }
	}

	public Helper suggestedHelper
	{
		get { return _suggestedHelper; }
	}

	public Team coopTeam
	{
		get { return _coopTeam; }
	}

	public Helper coopHelper
	{
		get { return _coopHelper; }
	}

	public MPRoomPlayer mainPlayer
	{
		get { return players.FirstOrDefault(p => p.isLocal); }
	}

	public MPRoomPlayer masterPlayer
	{
		get { return players.FirstOrDefault(p => p.actorId == masterActorId) ?? players.FirstOrDefault(p => p.isMasterClient); }
	}

	public IList<MPRoomPlayer> GetPlayerList()
	{
		return players;
	}

	public int PlayerCount()
	{
		return players.Count;
	}

	/// <summary>
	/// Players of the room who take part in the game (accepted by the server).
	/// </summary>
	public int GetRoomPlayerCount()
	{
		return players.Count(p => IsInGameRoom(p.uidAsInt));
	}

	public MPRoomPlayer GetPlayerByUid(int uid)
	{
		return players.FirstOrDefault(p => p.uidAsInt == uid);
	}

	public MPRoomPlayer GetPlayerByActorId(int actorId)
	{
		return players.FirstOrDefault(p => p.actorId == actorId);
	}

	public void AddCandidatePlayer(int uid)
	{
		if (!candidateUids.Contains(uid))
		{
			candidateUids.Add(uid);
		}
	}

	public bool IsInGameRoom(int uid)
	{
		return candidateUids.Contains(uid);
	}

	public string Serialize()
	{
		return JsonFx.Json.JsonWriter.Serialize(this);
	}

	public void CleanUp()
	{
		players.Clear();
		candidateUids.Clear();
		_masterTeam = null;
		_masterHelper = null;
		startTime = 0;
		timeFlag = 0;
	}
}
