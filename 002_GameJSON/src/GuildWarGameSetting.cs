/*
 * Keeps the guild war game settings and the set of floors offered for new battles, one slot per
 * difficulty. UpdateGameSetting rebuilds the slots from server mission items, using each item's
 * position as its difficulty. For each slot it stores a GuildWarBattleInfo, a floor id and a
 * limitation string. GetFloorList and GetFloorWithDifficulty turn those ids into Floor objects
 * with the stored limitations applied.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class GuildWarGameSetting {
	private float _timeLimitInMinute;
	private int _mpStaminaForJoin = 1;
	private int _waitingTimeForRefresh = 5;
	private int[] _floorIds;
	private string[] _floorLimitation;
	private GuildWarBattleInfo[] _newFloorBattles;
	
	public GuildWarGameSetting() {
		_timeLimitInMinute = 10;
		// Starts with one slot per FloorDifficulty value, which is three. All floor ids start at
		// 0, the limitation strings start empty and the battle slots start null.
		_floorIds = new int[(int)GuildWarController.FloorDifficulty.COUNT];
		_floorLimitation = new string[(int)GuildWarController.FloorDifficulty.COUNT];
		_newFloorBattles = new GuildWarBattleInfo[(int)GuildWarController.FloorDifficulty.COUNT];
		for (int i = 0; i < (int)GuildWarController.FloorDifficulty.COUNT; i++)
		{
			_floorIds[i] = 0; 
			_floorLimitation[i] = string.Empty;
		}
	}
	
	public void UpdateGameSetting(GameJSON.GuildWarMissionItem[] missionItems)
	{
		// The arrays are rebuilt to the item count, so the slot count can differ from
		// FloorDifficulty.COUNT. Three items give difficulties 0, 1 and 2.
		_floorIds = new int[missionItems.Length];
		_floorLimitation = new string[missionItems.Length];
		_newFloorBattles = new GuildWarBattleInfo[missionItems.Length];
		int difficulty = 0;
		foreach (GameJSON.GuildWarMissionItem mission in missionItems)
		{
			string battleId        = mission.battleId;
			int floorId            = mission.floorId;
			string title           = mission.title;
			int remainingTime      = mission.remainingTime;
			string floorLimitaion  = mission.floorLimitation;
			bool canEnter          = mission.canEnter;
			string playerName      = mission.playerName;
			int playerUid 		   = mission.playerUid;
			UpdateGameSetting(difficulty, battleId, title, floorId, remainingTime, floorLimitaion, canEnter, playerName, playerUid);
			difficulty++;
		}
	}

	/// <summary>
	/// difficulty must be a valid index into the arrays sized by the last UpdateGameSetting call or
	/// by the constructor. Each call overwrites that slot.
	/// </summary>
	public void UpdateGameSetting(int difficulty, string battleId, string title, int floorId, int remainingTime, string floorLimitaion, bool canEnter, string playerName, int playerUid)
	{
		_newFloorBattles[difficulty] = new GuildWarBattleInfo();
		// The owner is the current user, progress starts at zero, and the end timestamp is the
		// current time plus remainingTime.
		_newFloorBattles[difficulty].Setup(battleId, title, Game.runtimeData.user.uid, Game.runtimeData.user.name, floorId, 0.0f, 0.0f, Common.getTimeStamp() + remainingTime, string.Empty, difficulty, floorLimitaion, canEnter, playerName, playerUid);
		_floorIds[difficulty] = floorId;
		_floorLimitation[difficulty] = floorLimitaion;
	}

	public float timeLimitInMinute {
		get {
			return _timeLimitInMinute;
		}
		set {
			_timeLimitInMinute = value;
		}
	}

	public int mpStaminaForJoin {
		get {
			return _mpStaminaForJoin;
		}
		set {
			_mpStaminaForJoin = value;
		}
	}

	public int waitingTimeForRefresh {
		get {
			return _waitingTimeForRefresh;
		}
		set {
			_waitingTimeForRefresh = value;
		}
	}

	public string MissionDescription()
	{
		return "Hello, I am mission!";
	}

	
	public List<GuildWarBattleInfo> GetFloorBattleInfoList()
	{
		List<GuildWarBattleInfo> infoList = new List<GuildWarBattleInfo>();
		// Skips empty slots, which stay null until UpdateGameSetting fills them.
		for(int i = 0; i < _newFloorBattles.Length; i++)
		{
			if(_newFloorBattles[i] != null)
				infoList.Add(_newFloorBattles[i]);
		}
		return infoList;
	}

	public List<Floor> GetFloorList()
	{
		List<Floor> floorList = new List<Floor>();
		for(int i = 0 ; i < _floorIds.Length ; i++)
		{
			// Floors not found in the database are left out, so the result can be shorter than the
			// slot count.
			Floor floor = GetFloorWithDifficulty(i);
			if (floor!=null) {
				floorList.Add(floor);
			}
		}
		return floorList;
	}

	public Floor GetFloorWithDifficulty(int difficulty)
	{
		if (Game.database.floors.ContainsKey(_floorIds[difficulty]))
		{
			Floor floor = new Floor(GameJSON.ObjectParser.ParseFloor(Game.database.floors[_floorIds[difficulty]].ToString(),'|'));
			// The limitation string holds '|'-separated fields, read in this order: max team cost,
			// limited turns, min members, max members, then a comma list of racial types and a
			// comma list of attributes. For example, "20|5|1|4|1,2|3" gives cost 20, 5 turns, 1 to
			// 4 members, racial types 1 and 2, and attribute 3.
			string[] limitations = _floorLimitation[difficulty].Split('|');
			int i = 0;
			floor.maxTeamCost =  MParser.ArrayItemParseToInt(ref limitations, i++);
			floor.limitedTurns = MParser.ArrayItemParseToInt(ref limitations, i++);
			floor.teamMinMember = MParser.ArrayItemParseToInt(ref limitations, i++);
			floor.teamMaxMember = MParser.ArrayItemParseToInt(ref limitations, i++);
			floor.teamRacialTypes = (
				MParser.ArrayItemParseToIntArray(ref limitations, i++, ',', new int[0]))
					.Select(types => (Monster.RacialType)types)
					.ToList<Monster.RacialType>(
				);
			floor.teamAttributes = (
				MParser.ArrayItemParseToIntArray(ref limitations, i++, ',', new int[0]))
					.Select(attribute => (Element.ID)attribute)
					.ToList<Element.ID>(
			);
			// Runs after all the limitation fields above are set on the floor.
			floor.UpdateLimitations();
			return floor;
		}
		
		return null;
	}
}
