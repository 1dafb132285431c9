/*
 * Models one stage and answers questions about it: whether it can be entered, cleared, locked,
 * bonused or shown, judged from its floors, global runtime data and the current time. SetInfo
 * fills the fields from a GameJSON.Stage and parses the packed typeValue and limitations strings
 * that later checks rely on. Most properties recompute on every read and walk the floors
 * dictionary or Game.runtimeData. Several cleared and ranking flags are cached in private fields
 * and, once true, are never recomputed. Linked stages, related floors, zone and story are looked
 * up lazily in Game.database.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

[System.Serializable]
public partial class Stage
{
	public enum DisplayType
	{
		NONE,
		ULTIMATE,
		WEEKLY,
		SPECIAL,
		GUILD,
		EVENT,
		REGULAR
	}


	public enum ExpressDisplayType
	{
		NONE,
		RUINS,
		SINGLE_PLAYER_PVE,
		GUILDWAR
	}
	
	public enum StageLimitType
	{
		LIMIT_NONE, // None
		MIN_LEVEL,
		MAX_LEVEL,
	}
	
	/// <summary>
	/// Values are cast directly from the integer sceneId in SetInfo, so the members of the first
	/// block must keep their order; each alias below takes the same integer as its upper-case
	/// counterpart.
	/// </summary>
	public enum Scene
	{
		NONE,
		WATER,
		FIRE,
		EARTH,
		LIGHT,
		DARK,
		TOWER,
		DUNGEON,
		GREEK,
		BDUCK,
		TOWERTOP,
		FENGSHEN,
		DISNEY,
		BIGBANG,
		LABORATORY,
		HYAKKI,
		HYAKKIINSIDE,
		CHRISMAS,
		XYSWORD,
		TOWERFLOOR1ST,
		TOWERFLOOR2ND,
		TOWERFLOOR3RT,
		TOWERFLOOR4TH,
		TOWERFLOOR5TH,
		EARTH_NIGHT,
		PINBALLSHRINE,
		PALADIN,
		ICEPLACE,
		KOC,
		NINTHFLOOR1ST,
		NINTHFLOOR2ND,
		NINTHFLOOR3RD,
		DICE,
		NEWSTORY,
		ARENA,
		SENGOKU,
		CRASHFEVER,
		PILI,
		PILISECOND,
		BlackHoleSnow,
		BlackHoleLava,
		BlackHoleGrass,
		BlackHoleTomb,
		KOF,
		OLDELONDON,
		Subway,
		Lift,
		FlamingMountain,
		GuildBattle_A,
		GuildBattle_B,
		GuildBattle_C,
        GuildBattle_N,
		EndlessTower,
		Mine,
		Libra,
		CRASHFEVERV2,
		HEAVENARENA,
		EASTGORTEAU,
		EASTGORTEAUV2,
		DARKTOURNAMENT_A,
		DARKTOURNAMENT_B,
		YUYUCAVE,
		DEMONWORLD,
		Libra2,
		KILLINGCAVE,
		SACRIFICIALRUIN,
		ETERNALPRISON,
		POMPEIICITYA,
		POMPEIICITYB,
		KONOSUBA_PRAIRIE,
		KONOSUBA_GATE,
		KONOSUBA_GATE_CLOUDY,
		KONOSUBA_WATER,
		DESERT,
		MARTIALCONFERENCE,
		FAIRYTAIL_GUILD,
		FAIRYTAIL_FORESTA,
		FAIRYTAIL_FORESTB,
		OLYMPOS,
		// The same scenes by the names the stage texture loader uses (StageTextureLoader.stage_name).
		Water = WATER,
		Fire = FIRE,
		Earth = EARTH,
		Light = LIGHT,
		Dark = DARK,
		Tower = TOWER,
		Dungeon = DUNGEON,
		Greek = GREEK,
		Bermuda = BDUCK,
		TowerTop = TOWERTOP,
		FengShen = FENGSHEN,
		Disney = DISNEY,
		BigBang = BIGBANG,
		Laboratory = LABORATORY,
		Hyakki = HYAKKI,
		HyakkiInside = HYAKKIINSIDE,
		Chrismas = CHRISMAS,
		XYSword = XYSWORD,
		TowerFloor1st = TOWERFLOOR1ST,
		TowerFloor2nd = TOWERFLOOR2ND,
		TowerFloor3rd = TOWERFLOOR3RT,
		TowerFloor4th = TOWERFLOOR4TH,
		TowerFloor5th = TOWERFLOOR5TH,
		Grass = EARTH_NIGHT,
		PinballShrine = PINBALLSHRINE,
		Paladin = PALADIN,
		IcePlace = ICEPLACE,
		COM = NINTHFLOOR1ST,
		COM_Trap = NINTHFLOOR2ND,
		COM_Skill = NINTHFLOOR3RD,
		Dice = DICE,
		NewStory = NEWSTORY,
		Arena = ARENA,
		SenGoKu = SENGOKU,
		CrashFever = CRASHFEVER,
		Pili = PILI,
		PiliSecond = PILISECOND,
		OldeLondon = OLDELONDON,
		GuildBattle_1 = GuildBattle_A,
		GuildBattle_2 = GuildBattle_B,
		GuildBattle_3 = GuildBattle_C,
		GuildBattle_4 = GuildBattle_N,
		CrashFeverV2 = CRASHFEVERV2,
		HeavenArena = HEAVENARENA,
		EastGorteau = EASTGORTEAU,
		EastGorteau_Passage = EASTGORTEAUV2,
		DarkTournament = DARKTOURNAMENT_A,
		DarkTournament_Hell = DARKTOURNAMENT_B,
		YuYuCave = YUYUCAVE,
		DemonWorld = DEMONWORLD,
		KillingCave = KILLINGCAVE,
		SacrificialRuin = SACRIFICIALRUIN,
		EternalPrison = ETERNALPRISON,
		PompeiiCity = POMPEIICITYA,
		PompeiiCity_Zanbato = POMPEIICITYB,
		KonoSuba_Ligne = KONOSUBA_PRAIRIE,
		KonoSuba_Girls = KONOSUBA_GATE,
		KonoSuba_Diablo = KONOSUBA_GATE_CLOUDY,
		Water_Underground = KONOSUBA_WATER,
		Desert = DESERT,
		MartialConference = MARTIALCONFERENCE,
		GuildBaseFairyTail = FAIRYTAIL_GUILD,
		FairyTailForest = FAIRYTAIL_FORESTA,
		FairyTailForestBoss = FAIRYTAIL_FORESTB,
		Olympos = OLYMPOS
	}
	
	public enum StoneType
	{
		HaveAll,
		NoHeart,
		NoGrassAndFire,
		NoWaterAndGrass,
		NoWaterAndFire,
		NoLight,
		NoDark,
		NoLightAndDark,
		NoWater,
		NoFire,
		NoGrass,
	}

	/// <summary>
	/// TESTING is -1, so TUTORIAL is 0 and the rest count up from there; SetInfo casts
	/// data.typeEnum straight into this enum, so typeEnum 4 gives WEEKLY.
	/// </summary>
	public enum Type
	{
		TESTING = -1,
		TUTORIAL,
		NORMAL,
		WEEKDAY,
		URGENT,
		WEEKLY,
		DAILY,
		UNLIMITED,
		WEEKEND,
		ONEOFF,//this special stage only can run once. unlike other special stage can re-enter.
		TEAMCOST,//special team stage
		TIME_LIMIT,//special stage between a specific time period.
		HIDDEN,//special hidden stage that invisible and only enter by related items
		UNLOCK_SOON,
		RELATED_FLOORS_CLEARED,//special event stage that only unlock after clear some specific stages
		EVENT_STAGE,
		RECHALLENGE,
		UNLIMITED_LOOP,//unlimited play with multiple reentry fix
		EVENT_SCORE,//limited play with max total score
		GAIN_SCORE_BY_MONSTER_KILL,//special event stage to gain new monster , evaluate score by monsters killed
		PURCHASE,
		MULTIPLE_WEEKDAYS,
		ARENA,
		GUILD_PURCHASE,
		ARENA_DAN,
		STAGE_PURCHASE_15,
		PARTY_MODE,
		BUDO_BATTLE,
	}

	public static int GAIN_SCORE_BY_MONSTER_KILL_DEFAULT_TIME_LIMITATION = 300;

	public Type type = Type.NORMAL;
	//for weekday stage, this value indicates what day this stage is
    public string typeValue = string.Empty;
    //for unlimited stage, this value indicates how many times player can enter
    public int multipleReentryRemain= 1;
    /// <summary>
    /// Raw text read by SetLimitations into stageLimitDict, as comma-separated "type@param"
    /// entries.
    /// </summary>
    public string limitations = string.Empty;

	public Dictionary<int, Floor>	floors = new Dictionary<int, Floor>();
	
	public int		 stageId;
	public int		 zoneId;
	public int		 previousStageId;
	public int		 nextStageId;

	public int attribute;

	public string	 name;
	public int		 storyId = -1;
	public int		 score;
	
	public int worldId;
	public int colorIndex;
	
	public DisplayType displayType;
	public ExpressDisplayType expressDisplayType;
	
	/// <summary>
	/// Written only through the scene setter, which replaces NONE with a scene picked from the zone
	/// type.
	/// </summary>
	private Scene _scene = Scene.NONE;
	
	/// <summary>
	/// Lazily filled caches for the linked stages; they stay null while the linked id is missing
	/// from Game.database.stages, so the lookup is retried on the next read.
	/// </summary>
	private Stage _previousStage = null;
	private Stage _nextStage = null;

	private bool _isSpecial = false;
	
	/// <summary>
	/// Latches: once a check below finds the stage cleared, the flag stays true and the floors are
	/// not scanned again.
	/// </summary>
	private bool _isNormalFloorCleared;
	private bool _isChallengeFloorCleared;
	private bool _isEliteFloorCleared;

	public int		 requiredItemId;
	public int		 requiredItemCollectLimit;
	
	public int       specialBonusStartTime;
	public int 	     specialBonusEndTime;
	
	public class SpecialBonusSkillInfo
	{
		public int startTime;
		public int endTime;
		
		public List<SkillInfo> skillInfo = new List<SkillInfo>();
	}
	
	public class SkillInfo
	{
		public int skillId;
		public float skillFactor;
		public List<int> monsterList = new List<int>();
	}
	
	public List<SpecialBonusSkillInfo> specialBonusSkillList = new List<SpecialBonusSkillInfo>();
	
	private List<TeamSkill> _specialEventTeamSkill = new List<TeamSkill>();

	public StoneType stoneType;

	/// <summary>
	/// Integer timestamps turned into DateTime by Watchdog.GetDateTime; in isAvailable a zero
	/// start, or equal start and end, means no time window.
	/// </summary>
	private int _startTime = 0;
	private int _endTime = 0;
	private int _unlockTime = 0;

	private bool _isRankingAvailable;
	private bool _isDesignatedTeamSkillAvailable;

	public string rewardMessage = string.Empty;
	public bool showAllFloors = false;

	public List<int> relatedFloorIds = new List<int>();
	/// <summary>
	/// Built once on first read of relatedFloors; later edits to relatedFloorIds are not picked up.
	/// </summary>
	private List<Floor> _relatedFloors;
	public int minReleatedFloorClear = 0;
	public string lockedMessage = string.Empty;

	public Dictionary<StageLimitType, string> stageLimitDict = new Dictionary<StageLimitType, string>();

	/// <summary>
	/// Fills every field from the server data through SetInfo.
	/// </summary>
	public Stage(GameJSON.Stage stage)
	{
		SetInfo(stage);
	}

    /// <summary>
    /// Leaves all fields at their defaults; the scene keeps NONE because the setter is never run.
    /// </summary>
    public Stage()
    {}
	/// <summary>
	/// Indexes Game.database.zones directly, so zoneId must already be a loaded zone.
	/// </summary>
	public Zone zone
	{
		get
		{
			return Game.database.zones[zoneId];;
		}
	}
	
	public Scene scene
	{
		get
		{
			return _scene;
		}
		
		// The zone lookup means zoneId must be set before this setter runs, which is why SetInfo
		// assigns zoneId first. A sceneId of 0 in a WATER zone becomes Scene.WATER, and zone types
		// without a case fall back to TOWER.
		set
		{
			if (value == Scene.NONE)
			{
				switch (zone.type)
				{
					case Zone.Type.WATER: _scene = Scene.WATER; break;
					case Zone.Type.FIRE: _scene = Scene.FIRE; break;
					case Zone.Type.EARTH: _scene = Scene.EARTH; break;
					case Zone.Type.LIGHT: _scene = Scene.LIGHT; break;
					case Zone.Type.DARK: _scene = Scene.DARK; break;
					case Zone.Type.TOWER: _scene = Scene.TOWER; break;
					case Zone.Type.SPECIAL: _scene = Scene.DUNGEON; break;
					case Zone.Type.STORY: _scene = Scene.TOWER; break;
					case Zone.Type.ARENA:
                        if (Game.runtimeData.enableLocationFeatures)
                        {
                            _scene = Scene.ARENA;
                        }
                        else
                        {
						    _scene = Scene.ARENA;
                        }
                        break;

					default: _scene = Scene.TOWER; break;
				}
			}
			else
			{
				_scene = value;
			}
		}
	}
	
	/// <summary>
	/// An id of 0 means there is no previous stage.
	/// </summary>
	public Stage previousStage
	{
		get
		{
			if (_previousStage != null)
			{
				return _previousStage;
			}
			
			if (previousStageId == 0)
			{
				return null;
			}
			
			if (Game.database.stages.ContainsKey(previousStageId))
			{
				_previousStage = Game.database.stages[previousStageId];
			}
						
			return _previousStage;
		}
	}
	
	public Stage nextStage
	{
		get
		{
			if (_nextStage != null)
			{
				return _nextStage;
			}
			
			if (nextStageId == 0)
			{
				return null;
			}
			
			if (Game.database.stages.ContainsKey(nextStageId))
			{
				_nextStage = Game.database.stages[nextStageId];
			}
			
			return _nextStage;
		}
	}

	public bool isBonus
	{
		get
		{
			return Game.runtimeData.stageBonusList.IsStageHasBonus(stageId);
		}
	}

	/// <summary>
	/// The list is rebuilt on every read and the result also overwrites _isSpecial; EVENT_SCORE and
	/// UNLIMITED_LOOP are not in it, so they never take the special-only branches.
	/// </summary>
	public bool isSpecial
	{
		get
		{
			var specialTypes = new List<Type>()
			{
				Type.DAILY,
				Type.URGENT,
				Type.WEEKLY,
				Type.WEEKDAY,
				Type.UNLIMITED,
				Type.ONEOFF,
				Type.TEAMCOST,
				Type.TIME_LIMIT,
				Type.UNLOCK_SOON,
				Type.RELATED_FLOORS_CLEARED,
				Type.RECHALLENGE,
				Type.HIDDEN,
				Type.GAIN_SCORE_BY_MONSTER_KILL
			};

			_isSpecial = specialTypes.Contains(type);
			return _isSpecial;
		}
	}

	/// <summary>
	/// Challenge floors are skipped, so only ordinary floors must be cleared; a stage with no
	/// floors counts as cleared and the result is latched.
	/// </summary>
	public bool isNormalFloorCleared
	{
		get
		{
			if (_isNormalFloorCleared)
			{
				return true;
			}

			foreach (Floor floor in floors.Values)
			{
				if ( ! floor.isChallengeFloor && ! floor.isCleared)
				{
					return false;
				}
			}

			_isNormalFloorCleared = true;
			return _isNormalFloorCleared;
		}
	}
	
	/// <summary>
	/// Ordinary floors must be cleared; elite floors are skipped, and a challenge floor counts only
	/// when it has no challenge monsters and is not an awakening floor.
	/// </summary>
	public bool isChallengeFloorCleared
	{
		get
		{
			if(_isChallengeFloorCleared)
			{
				return true;
			}
		
			foreach (Floor floor in floors.Values)
			{
				if( !floor.isChallengeFloor && !floor.isEliteFloor && !floor.isCleared)
				{
					return false;
				}
				if(floor.isChallengeFloor && floor.challengeMonsterIds.Length == 0 
					&& !floor.isCleared && !floor.isAwakeningFloor)
				{
					return false;
				}
			}

			_isChallengeFloorCleared = true;
			return _isChallengeFloorCleared;
		}
	}
	
	/// <summary>
	/// The two tests together require every floor to be cleared, elite or not; an empty stage
	/// passes and is latched.
	/// </summary>
	public bool isEliteFloorCleared
	{
		get
		{
			if(_isEliteFloorCleared)
			{
				return true;
			}
			
			foreach (Floor floor in floors.Values)
			{
				if (!floor.isEliteFloor && !floor.isCleared)
				{
					return false;
				}
				
				if (floor.isEliteFloor && !floor.isCleared)
				{
					return false;
				}
			}	
			
			_isEliteFloorCleared = true;
			return _isEliteFloorCleared;
		}
	}
	
	/// <summary>
	/// Checks run in a fixed order and the first one that decides wins. Later checks, such as the
	/// previous-stage rule, are reached only when every earlier test passes without returning.
	/// </summary>
	public bool isAvailable
	{
		get
		{
			// Stage 1 stays available only until its ordinary floors are cleared.
			if (stageId == 1)
			{
				return ! isNormalFloorCleared;
			}

			var available = false;
			foreach (var element in floors)
			{
				var floor = element.Value;
				if (floor.isAvailable)
				{
					available = true;
					break;
				}
			}

			if ( ! available)
			{
				return false;
			}

			if (stageLimitDict.Count > 0)
			{
				if ( ! CheckLimitations())
				{
					return false;
				}
			}

			if (isSpecial)
			{
				if (Game.tutorialMode && Game.runtimeData.user != null && ! Game.runtimeData.user.completedStageIds.Contains(1))
				{
					return false;
				}

				// An UNLIMITED stage with a time window is decided by the window alone, skipping
				// the reentry count and the previous-stage check.
				if (type == Type.UNLIMITED && (startTimestamp != endTimestamp) && (startTimestamp != 0))
				{
					return Common.timeWithinPeriod(startTime, endTime, Common.UtcNow);
				}
			}

			if (type == Type.EVENT_SCORE && (startTimestamp != endTimestamp) && (startTimestamp != 0))
			{
				return Common.timeWithinPeriod(startTime, endTime, Common.UtcNow);
			}

			// For NORMAL stages typeValue lists prerequisite stage ids, e.g. "3,5" needs both
			// stages 3 and 5 to have their ordinary floors cleared; an id missing from the
			// database makes the stage unavailable.
			if (type == Type.NORMAL && ! string.IsNullOrEmpty(typeValue))
			{
				var condStageIds = typeValue.Split(',');
				if (condStageIds.Length > 0)
				{
					var stageIds = new int[condStageIds.Length];

					for (var i = 0; i < condStageIds.Length; i++)
					{
						stageIds[i] = MParser.ParseToInt(ref condStageIds[i]);
					}

					// Check if all prev stage cleared
					foreach (var stageId in stageIds)
					{
						if ( ! Game.database.stages.ContainsKey(stageId))
						{
							return false;
						}

						if ( ! Game.database.stages[stageId].isNormalFloorCleared)
						{
							return false;
						}
					}

					return true;
				}
			}

			if (type == Type.UNLIMITED || type == Type.UNLIMITED_LOOP)
			{
				if (multipleReentryRemain > 0)
				{
					return true;
				}
			}

			// With no previous stage, or one not found in the database, the stage is treated as
			// open.
			return previousStage != null ? previousStage.isNormalFloorCleared : true;
		}
	}
	
	/// <summary>
	/// Needs at least one available floor and the stage id in the user's conditionUnlockStages.
	/// </summary>
	public bool isConditionUnlocked
	{
		get
		{
			var available = false;
			foreach (var element in floors)
			{
				var floor = element.Value;
				if (floor.isAvailable)
				{	
					available = true;
					break;
				}
			}

			if ( ! available)
			{
				return false;
			}
			
			return Game.runtimeData.user.conditionUnlockStages.Contains(stageId);
		}
	}

	/// <summary>
	/// Every entry must pass; the bounds are inclusive, so with MAX_LEVEL "50" a level 50 user
	/// passes and a level 51 user fails. Without runtime data or a user the level checks are
	/// skipped and the result is true, and unknown limit types are ignored.
	/// </summary>
	public bool CheckLimitations()
	{
		if (stageLimitDict.Count > 0)
		{
			foreach (var limitation in stageLimitDict)
			{
				var param = limitation.Value;
				switch (limitation.Key)
				{
					case StageLimitType.MAX_LEVEL:
						int maxLevel = MParser.ParseToInt(ref param);
						if (Game.runtimeData != null && Game.runtimeData.user != null)
						{
							if (Game.runtimeData.user.level > maxLevel)
							{
								return false;
							}
						}
						break;
					case StageLimitType.MIN_LEVEL:
						int minLevel = MParser.ParseToInt(ref param);
						if (Game.runtimeData != null && Game.runtimeData.user != null)
						{
							if (Game.runtimeData.user.level < minLevel)
							{
								return false;
							}
						}
						break;
						default:
						break;
				}
			}
		}

		return true;
	}
    
    public bool isNew
	{
		get
		{
			foreach (Floor floor in availableFloors)
			{
				if (floor.isNew)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// -1 means no story; any other id is looked up by indexer and must exist.
	/// </summary>
	public Story story
	{
		get
		{
			if (storyId == -1)
			{
				return null;
			}
			return Game.database.stories[storyId];
		}
	}
	
	public bool isChallengeAvailable
	{
		get
		{
			return isNormalFloorCleared && challengeFloors.Count > 0;
		}
	}
	
	/// <summary>
	/// The elite floor must be among the available challenge floors, and both the ordinary and
	/// challenge clear checks must hold.
	/// </summary>
	public bool isEliteFloorAvailable
	{
		get
		{
			bool isElite = false;
			
			foreach (Floor floor in challengeFloors)
			{
				if (floor.isEliteFloor)
				{
					isElite = true;
				}
			}
			
			return isNormalFloorCleared && isChallengeFloorCleared && isElite;
		}
	}
	
	/// <summary>
	/// A stage with no floors is never star-cleared; otherwise every floor must be.
	/// </summary>
	public bool isStarsCleared
	{
		get
		{
			if (floors.Values.Count <= 0) 
			{
				return false;
			}
			bool bRet = true;
			foreach (Floor floor in floors.Values)
			{
				bRet = bRet && floor.isStarsCleared;
			}
			return bRet;
		}
	}
	
	/// <summary>
	/// A new list on each read, taken from the available floors only.
	/// </summary>
	public List<Floor> challengeFloors
	{
		get
		{
			List<Floor> challengeFloors = new List<Floor>();
			
			foreach (Floor floor in availableFloors)
			{
				if (floor.isChallengeFloor)
				{
					challengeFloors.Add(floor);
				}
			}
			
			return challengeFloors;
		}
	}
	
	public bool isChallengeFloorAppeared
	{
		get
		{
			var challengeFloorIdList = from f in challengeFloors select f.floorId;
			return Game.runtimeData.appearedChallengeFloorIds.Intersect(challengeFloorIdList).Count() > 0;
		}

		// The assigned value is ignored: any assignment records every current challenge floor as
		// appeared.
		set
		{
			foreach (var floor in challengeFloors)
			{
				Game.AddAppearedChallengeFloor(floor.floorId);
			}
		}
	}
	
	/// <summary>
	/// requiredItemId 0 means the stage has no item to collect. With limit 5 and 3 items held this
	/// is true; at 5 it becomes false.
	/// </summary>
	public bool isUserAbleToCollectItem
	{
		get
		{
			if (requiredItemId == 0)
			{
				return false;
			}
			
			return itemCollected < requiredItemCollectLimit;
		}
	}
	
	public int itemCollected
	{
		get
		{
			if (requiredItemId == 0)
			{
				return 0;
			}
			
			return Game.runtimeData.user.inventory.ItemCount(requiredItemId);
		}
	}

	/// <summary>
	/// RELATED_FLOORS_CLEARED stages stay locked until the unlock time has passed in local time.
	/// EVENT_STAGE stages open only while inside their start and end window, and only if listed in
	/// eventStageLists or unlockedStageIds.
	/// </summary>
	public bool isLocked
	{
		get
		{
			if(type == Type.RELATED_FLOORS_CLEARED)
			{
				return ! Common.timeAfterDateTime(Common.getLocalDateTimeForDisPlay(_unlockTime), Common.LocalNow);
			}
			else if(type == Type.EVENT_STAGE)
			{
				// unlockedStageIds must be non-null even for the eventStageLists check to run;
				// otherwise the event stage stays locked.
				if(Game.runtimeData != null && Game.runtimeData.unlockedStageIds != null)
				{
					if(Game.runtimeData != null && Game.runtimeData.eventStageLists != null)
					{
						foreach(GameJSON.EventStage eventStage in Game.runtimeData.eventStageLists)
						{
							if(eventStage.stageId == stageId)
							{
								return ! Common.timeWithinPeriod(startTime, endTime, Common.UtcNow);
							}
						}
					}
					
					if(Game.runtimeData.unlockedStageIds.Contains(stageId))
					{
						return ! Common.timeWithinPeriod(startTime, endTime, Common.UtcNow);
					}
				}
				return true;
			}
			// Any other stage is locked only when every available floor is locked, which includes
			// having no available floors.
			foreach (Floor floor in availableFloors)
			{
				if ( ! floor.isLocked)
				{
					return false;
				}
			}
			return true;
		}
	}
	
	/// <summary>
	/// Bonus stages show the stage end time, or the first bonus end when _endTime is 0. Special
	/// stages inside their window show their end. Otherwise 1970-01-01 is returned as the no-time
	/// value.
	/// </summary>
	public DateTime displayTime
	{
		get
		{
			if (isBonus)
			{
				return _endTime == 0 ? bonusEndTime : endTime;
			}

			if (isSpecial && Common.timeWithinPeriod(startTime, endTime, Common.UtcNow))
			{
				return endTime;
			}
	
			return new DateTime(1970,1,1);
		}
	}
	
	/// <summary>
	/// Filters floors on each read, returning a fresh list so callers may change it without
	/// touching the dictionary.
	/// </summary>
	public List<Floor> availableFloors
	{
		get
		{
			if (floors.Count > 0)
			{
				List<Floor> availableFloors = new List<Floor>(floors.Count);

				foreach (var element in floors)
				{
					if(element.Value.isAvailable)
					{
						availableFloors.Add(element.Value);
					}
				}
				
				return availableFloors;
			}
			
			return new List<Floor>();
		}
	}
	
	/// <summary>
	/// Null when the runtime bonus list is missing; callers below check for that before indexing.
	/// </summary>
	public StageBonus[] bonusData
	{
		get
		{
			if (Game.runtimeData.stageBonusList == null)
			{
				return null;
			}
			
			return Game.runtimeData.stageBonusList.GetBonusForStageId(stageId);
		}
	}
	
	public DateTime bonusStartTime
	{
		get
		{
			return GetBonusStartTimeAtBonusListIndex(0);
		}
	}

	public DateTime GetBonusStartTimeAtBonusListIndex(int i)
	{
		return Game.runtimeData.stageBonusList.GetBonusStartTimeForStage(stageId, i);
	}

	
	public DateTime bonusEndTime
	{
		get
		{
			return GetBonusEndTimeAtBonusListIndex(0);
		}
	}

	public DateTime GetBonusEndTimeAtBonusListIndex(int i)
	{
		return Game.runtimeData.stageBonusList.GetBonusEndTimeForStage(stageId, i);
	}
	
	public StageBonus.BonusType bonusType
	{
		get
		{
			return GetBonusTypeAtBonusListIndex(0);
		}
	}


	/// <summary>
	/// Returns NONE when there are no bonus entries or when the current UTC time is outside entry
	/// i's start and end.
	/// </summary>
	public StageBonus.BonusType GetBonusTypeAtBonusListIndex(int i)
	{
		if (bonusData == null)
		{
			return StageBonus.BonusType.NONE;
		}
		
		if (bonusData.Length < 1)
		{
			return StageBonus.BonusType.NONE;
		}

		if (Common.timeWithinPeriod(GetBonusStartTimeAtBonusListIndex(i), GetBonusEndTimeAtBonusListIndex(i), Common.UtcNow))
		{
			return bonusData[i].bonusType;
		}
		else
		{
			return StageBonus.BonusType.NONE;
		}
	}


	public string bonusMessage
	{
		get
		{
			if (bonusData == null || bonusData[0].title == null)
			{
				return string.Empty;
			}
			
			return bonusData[0].title;
		}
	}
	
	public string secondBonusMessage
	{
		get
		{
			if (bonusData == null ||string.IsNullOrEmpty(bonusData[0].secondTitle))
			{
				return string.Empty;
			}
			
			return bonusData[0].secondTitle;
		}
	}
	
	/// <summary>
	/// Converted from the raw _startTime through Watchdog.GetDateTime on every read.
	/// </summary>
	public System.DateTime startTime
	{
		get
		{
			return Watchdog.GetDateTime(_startTime);
		}
	}
	
	public System.DateTime endTime
	{
		get
		{
			return Watchdog.GetDateTime(_endTime);
		}
	}

	public int startTimestamp
	{
		get
		{
			return _startTime;
		}
	}

	public int endTimestamp
	{
		get
		{
			return _endTime;
		}
	}

	/// <summary>
	/// Overrides the times from SetInfo, which changes isAvailable, isLocked and displayTime
	/// results from the next read onward.
	/// </summary>
	public void UpdateStartEndTime(int startTime, int endTime)
	{
		_startTime = startTime;
		_endTime = endTime;		
	}
	
	public System.DateTime unlockTime
	{
		get
		{
			return Watchdog.GetDateTime(_unlockTime);
		}
	}

	/// <summary>
	/// Latched like the cleared flags: once any floor offers ranking, it stays true.
	/// </summary>
	public bool isRankingAvailable
	{
		get
		{
			if(_isRankingAvailable)
			{
				return true;
			}

			foreach (Floor floor in floors.Values)
			{
				if (floor.isRankingAvailable)
				{
					_isRankingAvailable = true;
					break;
				}
			}
			return _isRankingAvailable;
		}
	}

	/// <summary>
	/// True when an event skill entry for this stage covers the current timestamp (start inclusive,
	/// end exclusive). When runtime specialEventSkill is null, the last stored value is returned,
	/// false before any other result.
	/// </summary>
	public bool isDesignatedTeamSkillAvailable
	{
		get
		{
			if(Game.runtimeData.specialEventSkill != null)
			{
				if(Game.runtimeData.specialEventSkill.Count > 0)
				{
					List<GameJSON.SpecialEventSkill> specialEventSkillList = new List<GameJSON.SpecialEventSkill>();
					// TryGetValue replaces the new list with null when the stage has no entry,
					// which the null check below handles.
					Game.runtimeData.specialEventSkill.TryGetValue(stageId, out specialEventSkillList);
				
					if(specialEventSkillList != null)
					{
						foreach(GameJSON.SpecialEventSkill specialEventSkill in specialEventSkillList)
						{
							var timeStamp = Common.getTimeStamp();
							
							if(timeStamp >= specialEventSkill.startTime &&
							timeStamp < specialEventSkill.endTime)
							{
								_isDesignatedTeamSkillAvailable = true;
								return _isDesignatedTeamSkillAvailable;
							}
						}
					}
					
					_isDesignatedTeamSkillAvailable = false;
				}
				else
				{
					_isDesignatedTeamSkillAvailable = false;
				}
			}
			return _isDesignatedTeamSkillAvailable;
		}
	}
	
	/// <summary>
	/// Rebuilt on each read while specialBonusSkillList has entries; with none, the list returned
	/// is left as it was.
	/// </summary>
	public List<TeamSkill> specialEventTeamSkill
	{
		get
		{
			if(specialBonusSkillList.Count > 0)
			{
				ParseEventTeamSkill();
			}
	
			return _specialEventTeamSkill;		
		}
	}
	
	/// <summary>
	/// Clears then refills with the team skills of every window active now (start inclusive, end
	/// exclusive). Skill ids missing from Game.database.teamSkills are skipped, and a skill in two
	/// active windows is added twice.
	/// </summary>
	private void ParseEventTeamSkill()
	{
		_specialEventTeamSkill.Clear();
	
		if(specialBonusSkillList.Count > 0)
		{		
			foreach (SpecialBonusSkillInfo info in specialBonusSkillList)
			{
				var timeStamp = Common.getTimeStamp();
			
				if(timeStamp >= info.startTime &&
				timeStamp < info.endTime)
				{
					foreach(SkillInfo skillinfo in info.skillInfo)
					{
						TeamSkill teamSkill;
						if (Game.database.teamSkills.TryGetValue(skillinfo.skillId, out teamSkill))
						{
							_specialEventTeamSkill.Add(teamSkill);
						}
					}
				}
			}
		}
	}

	public List<Floor> relatedFloors
	{
		 get
		 {
			if (_relatedFloors != null) {
				return _relatedFloors;
			}
			
			_relatedFloors = new List<Floor>();
			
			foreach (int floorId in relatedFloorIds)
			{
				Floor floor = Game.database.floors[floorId];
				
				if (floor != null)
				{
					_relatedFloors.Add(floor);
				}
			}
			
			return _relatedFloors;
		 }
	}
	
	/// <summary>
	/// Order matters: zoneId is set before scene so the scene setter can read the zone, typeValue
	/// before it is parsed below, and limitations before SetLimitations.
	/// </summary>
	private void SetInfo(GameJSON.Stage data)
	{
		stageId            = data.stageId;
		previousStageId    = data.previousStageId;
		nextStageId        = data.nextStageId;
		zoneId      	   = data.zone;
		type               = (Stage.Type)data.typeEnum;
		typeValue          = data.typeValue;
		stoneType	   	   = (Stage.StoneType)data.stoneType;
		_startTime          = data.startTime;
		_endTime            = data.endTime;
		
		// Registers a handler on onLocalNotificationOn for urgent stages when
		// Common.timeDifference(start, now) is non-negative; every SetInfo call adds another
		// handler.
		if (type == Stage.Type.URGENT &&
			_startTime != 0 &&
			Game.Config.notificationOn)
		{
			var dtStart = startTime;
			var dtEnd = endTime;
			if(Common.timeDifference(dtStart, Common.UtcNow).TotalSeconds >= 0)
			{
				Game.instance.onLocalNotificationOn +=
					() => {
						var key = "NOTI_1";

						var dictionary = new Dictionary<string, string>();
						dictionary.Add("@name", data.title);
						// Shown times are shifted by the device time zone in hours, and the
						// schedule time drops the server time offset and adds notificationOffset
						// seconds.
						dictionary.Add("@start", dtStart.AddHours(Native.SystemInformation.TimeZone).ToShortTimeString());
						dictionary.Add("@end", dtEnd.AddHours(Native.SystemInformation.TimeZone).ToShortTimeString());
						Native.Notification.ScheduleLocalNotification(Locale.t(key, dictionary),
						                                          dtStart.AddSeconds(Game.runtimeData.serverTimeOffset * -1).AddSeconds(Game.runtimeData.notificationOffset),
						                                          false);
					};
			}
		}
		
		name      = data.title;
		scene	   	  = (Scene)data.sceneId;
		storyId		  = data.storyId;
		
		requiredItemId        	 = data.requiredItemId;
		requiredItemCollectLimit = data.requiredItemCollectLimit;
		
		showAllFloors			 = data.showAllFloors;
		rewardMessage			 = data.rewardMessage;
		score                    = data.score;

		limitations				 = data.stageLimitations;
		SetLimitations();

		worldId					 = data.worldId;
		colorIndex				 = data.colorIndex;
		
		displayType				 = (DisplayType)data.stageDisplayType;
		expressDisplayType		 = (ExpressDisplayType)data.expressDisplayType;
		
		// typeValue here has four '#'-separated parts, floor ids, minimum clears, unlock timestamp
		// and locked message. All four must be present, since parts up to index 3 are read; e.g.
		// "101,102#2#1000#Clear both" gives ids [101,102], minimum 2 and unlock time 1000.
		if (type == Type.RELATED_FLOORS_CLEARED)
		{
			string[] relateData = typeValue.Split('#');

			if (!string.IsNullOrEmpty(relateData[0]))
			{
				relatedFloorIds = relateData[0].Split(',').Select(int.Parse).ToList();
			}

			if (!string.IsNullOrEmpty(relateData[1]))
			{
				minReleatedFloorClear = int.Parse(relateData[1]);
			}
			
			if (!string.IsNullOrEmpty(relateData[2]))
			{
				_unlockTime = int.Parse(relateData[2]);
			}

			if (!string.IsNullOrEmpty(relateData[3]))
			{
				lockedMessage = relateData[3];
			}
		}

		// The first '#' part is the reentry count, so "3#..." allows 3 entries.
		if (type == Type.UNLIMITED || type == Type.UNLIMITED_LOOP)
		{
			var stageRepeat = typeValue.Split('#');
			
			if (stageRepeat.Length > 0)
			{
				multipleReentryRemain = MParser.ParseToInt(ref stageRepeat[0]);
			}
		}
	}

	/// <summary>
	/// Later entries with the same type overwrite earlier ones, and the dictionary is not cleared,
	/// so repeated calls merge. E.g. "1@10,2@60" stores MIN_LEVEL "10" and MAX_LEVEL "60".
	/// </summary>
	public void SetLimitations()
	{
		if ( ! string.IsNullOrEmpty(limitations))
		{
			var list = limitations.Split(',');
			foreach (var limitation in list)
			{
				var param = limitation.Split('@');

				int index = 0;
				// This local type shadows the stage's type field inside the loop.
				StageLimitType type = (StageLimitType)MParser.ArrayItemParseToInt(ref param, index++);
				string param1 = MParser.ArrayItemParseToString(ref param, index++);
				if (stageLimitDict.ContainsKey(type))
				{
					stageLimitDict[type] = param1;
				}
				else
				{
					stageLimitDict.Add(type, param1);
				}
			}
		}
	}
	
	/// <summary>
	/// Pipe-joined fields in a fixed order, with enums written as their integers.
	/// </summary>
	public override string ToString()
	{
		return string.Join("|", new string[] {
			stageId.ToString(), previousStageId.ToString(), nextStageId.ToString(), zoneId.ToString(), ((int)type).ToString(), typeValue, ((int)stoneType).ToString(),
			_startTime.ToString(), _endTime.ToString(), name, ((int)scene).ToString(), storyId.ToString(), requiredItemId.ToString(),
			requiredItemCollectLimit.ToString(), showAllFloors.ToString(), rewardMessage, score.ToString()
		});
	}


	/// <summary>
	/// Uses the story of the first related floor's stage, or 0 when there are no related floors.
	/// </summary>
	public int RequestStoryIndex
	{
		get 
		{
			if (relatedFloors.Count == 0) {
				return 0;
			}
			return relatedFloors[0].stage.storyId;
		}
	}

	public string RequestContent
	{
		get 
		{
			return lockedMessage;
		}
	}
	
	public string OpenDate
	{
		get 
		{
			var d = Common.getLocalDateTimeForDisPlay(_unlockTime);
			return Locale.t("LABEL_529", new object[]{"@month", d.Month, "@day", d.Day});
		}
	}

	public string OpenHour
	{
		get 
		{
			var d = Common.getLocalDateTimeForDisPlay(_unlockTime);
			// Hour and minute are padded to two digits, so 9:05 is passed as "09" and "05".
			return Locale.t("LABEL_863", new object[]{"@hour", string.Format("{0:00}", d.Hour), "@minute", string.Format("{0:00}", d.Minute)});

		}
	}

	public string FullOpenDateMSG
	{
		get 
		{
			return Locale.t("DIALOG_350", new object[]{"@date", OpenDate, "@hour", OpenHour});
		}
	}

	/// <summary>
	/// With minReleatedFloorClear 0 this is always true.
	/// </summary>
	public bool RequestMatch
	{
		get 
		{
			int clearCount = 0;
			foreach (var floor in relatedFloors) {
				if (floor.isCleared) {
					clearCount++;
				}
			}

			if (clearCount >= minReleatedFloorClear) {
				return true;
			}

			return false;
		}
	}

	public string RequestMatchCount
	{
		get
		{
			int clearCount = 0;
			foreach (var floor in relatedFloors) 
			{
				if (floor.isCleared) 
				{
					clearCount++;
				}
			}
			
			// Clamped so extra clears never show above the target: 3 cleared of 2 gives "2/2".
			if (clearCount > minReleatedFloorClear) 
			{
				clearCount = minReleatedFloorClear;
			}

			return clearCount + "/" + minReleatedFloorClear;
		}
	}

	/// <summary>
	/// Takes the first available floor that has rechallenge info; the scan reruns on every read.
	/// </summary>
	public GameJSON.ReChallengeInfo reChallengeInfo
	{
		get
		{
			foreach(var floor in availableFloors)
			{
				if (floor.rechallengeInfo != null)
				{
					return floor.rechallengeInfo;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Returns an empty list for non-RECHALLENGE stages. Cards follow the order of monsterIds, and
	/// a card is added once for each id it matches.
	/// </summary>
	public List<Card> GetRepeatableMonster(Team currentTeam, Card helperCard)
	{
		var repeatableMonsterList = new List<Card>();
		if (type == Type.RECHALLENGE)
		{
			var skilledTeam = Team.GetTeamSkilledTeam(currentTeam, helperCard);
			if (reChallengeInfo != null)
			{
				foreach(var monsterId in reChallengeInfo.monsterIds)
				{
					foreach(var card in skilledTeam)
					{
						if (card != null && card.monsterId == monsterId)
						{
							repeatableMonsterList.Add(card);
						}
					}
				}
			}
		}
		return repeatableMonsterList;
	}

	/// <summary>
	/// Uses the same monster ids as GetRepeatableMonster but checks a single card, and only for
	/// RECHALLENGE stages.
	/// </summary>
	public bool IsRepeatableMonster(Card card)
	{
		if (type == Type.RECHALLENGE)
		{
			if (reChallengeInfo != null)
			{
				foreach(var monsterId in reChallengeInfo.monsterIds)
				{
					if (card != null && card.monsterId == monsterId)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only available floors are searched, so a floor that is not available keeps its old record
	/// list.
	/// </summary>
	public void SetRechallengeRecordList(int floorID, GameJSON.RechallengeRecordList rechallengeRecordList)
	{
		foreach (var floor in availableFloors)
		{
			if (floor.floorId == floorID)
			{
				floor.rechallengeRecordList = rechallengeRecordList;
			}
		}
	}

	/// <summary>
	/// Clears the record list on the matching available floors only.
	/// </summary>
	public void ResetRechallengeRecordList(int floorID)
	{
		foreach (var floor in availableFloors)
		{
			if (floor.floorId == floorID)
			{
				floor.rechallengeRecordList = null;
			}
		}
	}
}
