/*
 * Models one playable floor of a stage, built from a GameJSON.Floor record, and checks whether a
 * chosen team may enter it. The constructor copies the record, splits script text into trimmed
 * lines, and parses the comma-separated limitation string through UpdateLimitations, AddLimit and
 * AddLimiationToDict into three dictionaries of Limitation objects keyed by type. Enemy HP and
 * attack multipliers and extra turns are then read back from those dictionaries. ValidateTeam runs
 * the team checks in a fixed order, calling ValidateCard, ValidateLimitedMember and
 * ValidateHelper, and returns the localized error of the first Limitation that fails.
 * Availability, lock and clear state come from the owning Stage and from Game.runtimeData, with
 * some results cached in private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameJSON;

[Serializable]
public partial class Floor
{
	public enum Difficulty
	{
		EASY,
		NORMAL,
		HARD,
		INSANE
	}

	/// <summary>
	/// One team or battle restriction. typeValues1 and typeValues2 are parallel lists. The
	/// constructor puts one value in each, and AddLimiationToDict appends to both together, so
	/// index i of one always pairs with index i of the other. For race and attribute types,
	/// typeValues1 holds the race or element ids and typeValues2 the per-entry count. A count of
	/// zero or less means something different from a positive count in Floor's validators.
	/// </summary>
	public class Limitation
	{
		/// <summary>
		/// AddLimit casts the parsed number straight to this enum, so the member order is part of
		/// the data format: NONE is 0, MAX_COST 1, and so on up to
		/// MATCH_AT_LEAST_ONE_MONSTER_CONDITION at 23. Reordering or inserting members changes how
		/// every stored limitation string is read.
		/// </summary>
		public enum Type
		{
			NONE,
			MAX_COST,
			MAX_TURN,
			MIN_MEMBER,
			MAX_MEMBER,
			MIN_AND_MAX_MEMBER,
			MEMBER_ATTRIBUTE,
			MEMBER_RACE,
			ONLY_ATTRIBUTE,
			ONLY_RACE,
			SAME_LEADER_HELPER,
			DEGENERACY,
			ENEMY_ATTACK_BUFF,
			ENEMY_HP_BUFF,
			WAVE_COUNT_BUFF,
			TIME_BUFF,
			MAX_TIME,
			DAILY_REENTER_LIMIT,
			ACTIVESKILL_BLOCK_LIMIT,
			ONESPECIFICMONSTER_ALLMAX,
			ONLY_EQUAL_STARS,
			LESS_THANOR_EQ_STARS,
			MATCH_ALL_MONSTER_CONDITION,
			MATCH_AT_LEAST_ONE_MONSTER_CONDITION
		}

		public Type type;

		public List<int> typeValues1;

		public List<int> typeValues2;

		/// <summary>
		/// True for limitations added by UpdateDynamicLimitations. Those entries are removed before
		/// the next dynamic string is applied, while entries with false survive.
		/// </summary>
		public bool needUpdate;

		public Limitation(Type type, int value1, int value2, bool needUpdate = false)
		{
			this.type = type;
			typeValues1 = new List<int>();
			typeValues1.Add(value1);
			typeValues2 = new List<int>();
			typeValues2.Add(value2);
			this.needUpdate = needUpdate;
		}

		public string description
		{
			get
			{
				string result = string.Empty;
				switch (type)
				{
				case Type.MAX_COST:
					result = Locale.t("MENU_98", "@num", typeValues1[0]);
					break;
				case Type.MAX_TURN:
					result = Locale.t("MENU_103", "@num", typeValues1[0]);
					break;
				case Type.MIN_MEMBER:
					result = Locale.t("LABEL_335", "@num", typeValues1[0]);
					break;
				case Type.MAX_MEMBER:
					result = Locale.t("LABEL_336", "@num", typeValues1[0]);
					break;
				case Type.MIN_AND_MAX_MEMBER:
					// Zero in either slot means that side is unset, because AddLimit stores
					// MIN_MEMBER as (n, 0) and MAX_MEMBER as (0, n). For example, (2, 0) uses the
					// minimum-only label with 2, (0, 5) the maximum-only label with 5, and (2, 5)
					// the range label.
					if (typeValues2[0] <= 0)
					{
						result = Locale.t("LABEL_335", "@num", typeValues1[0]);
					}
					else if (typeValues1[0] <= 0)
					{
						result = Locale.t("LABEL_336", "@num", typeValues2[0]);
					}
					else
					{
						result = Locale.t("LABEL_337", "@min", typeValues1[0], "@max", typeValues2[0]);
					}
					break;
				case Type.MEMBER_ATTRIBUTE:
					result = ((typeValues2[0] > 0) ? Locale.t("LABEL_815", "@attribute", elementTypeToString()) : Locale.t("LABEL_481", "@attribute", elementTypeToString()));
					break;
				case Type.MEMBER_RACE:
					result = ((typeValues2[0] > 0) ? Locale.t("LABEL_816", "@race", raceTypeToString()) : Locale.t("LABEL_487", "@race", raceTypeToString()));
					break;
				case Type.ONLY_ATTRIBUTE:
					result = ((typeValues2[0] > 0) ? Locale.t("LABEL_815", "@attribute", elementTypeToString()) : Locale.t("LABEL_671", "@attribute", elementTypeToString()));
					break;
				case Type.ONLY_RACE:
					result = ((typeValues2[0] > 0) ? Locale.t("LABEL_816", "@race", raceTypeToString()) : Locale.t("LABEL_672", "@race", raceTypeToString()));
					break;
				case Type.SAME_LEADER_HELPER:
					result = Locale.t("LABEL_810");
					break;
				case Type.DEGENERACY:
					result = Locale.t("LABEL_948");
					break;
				case Type.DAILY_REENTER_LIMIT:
					result = string.Empty;
					break;
				case Type.ACTIVESKILL_BLOCK_LIMIT:
					result = string.Empty;
					break;
				case Type.ENEMY_ATTACK_BUFF:
					result = Locale.t("LABEL_1107", "@num", typeValues1[0]);
					break;
				case Type.ENEMY_HP_BUFF:
					result = Locale.t("LABEL_1108", "@num", typeValues1[0]);
					break;
				case Type.WAVE_COUNT_BUFF:
					result = Locale.t("LABEL_1109", "@num", typeValues1[0]);
					break;
				case Type.TIME_BUFF:
					result = Locale.t("LABEL_1110", "@num", typeValues1[0]);
					break;
				case Type.MAX_TIME:
					result = Locale.t("LABEL_1111", "@num", typeValues1[0]);
					break;
				case Type.ONESPECIFICMONSTER_ALLMAX:
					result = Locale.t("LABEL_1313");
					break;
				case Type.ONLY_EQUAL_STARS:
					result = Locale.t("LABEL_1538", "@stars", typeValues1[0]);
					break;
				case Type.LESS_THANOR_EQ_STARS:
					result = Locale.t("LABEL_1539", "@stars", typeValues1[0]);
					break;
				case Type.MATCH_ALL_MONSTER_CONDITION:
					result = Locale.t("LABEL_1619");
					break;
				case Type.MATCH_AT_LEAST_ONE_MONSTER_CONDITION:
					result = Locale.t("LABEL_1620");
					break;
				}
				return result;
			}
		}

		/// <summary>
		/// Text shown when validation fails for this limitation; the Validate methods of Floor copy
		/// it into their error output. MAX_TURN and types without a case give an empty string.
		/// </summary>
		public string error
		{
			get
			{
				string result = string.Empty;
				switch (type)
				{
				case Type.MAX_COST:
					result = Locale.t("DIALOG_217", "@num", typeValues1[0]);
					break;
				case Type.MAX_TURN:
					break;
				case Type.MIN_MEMBER:
					result = Locale.t("LABEL_339", "@num", typeValues1[0]);
					break;
				case Type.MAX_MEMBER:
					result = Locale.t("LABEL_340", "@num", typeValues1[0]);
					break;
				case Type.MIN_AND_MAX_MEMBER:
					if (typeValues2[0] <= 0)
					{
						result = Locale.t("LABEL_339", "@num", typeValues1[0]);
					}
					else if (typeValues1[0] <= 0)
					{
						result = Locale.t("LABEL_340", "@num", typeValues2[0]);
					}
					else
					{
						result = Locale.t("LABEL_341", "@min", typeValues1[0], "@max", typeValues2[0]);
					}
					break;
				case Type.MEMBER_ATTRIBUTE:
					result = Locale.t("LABEL_482", "@typename", elementTypeToString());
					break;
				case Type.MEMBER_RACE:
					result = Locale.t("LABEL_483", "@typename", raceTypeToString());
					break;
				case Type.ONLY_ATTRIBUTE:
					result = Locale.t("LABEL_669", "@typename", elementTypeToString());
					break;
				case Type.ONLY_RACE:
					result = Locale.t("LABEL_670", "@typename", raceTypeToString());
					break;
				case Type.SAME_LEADER_HELPER:
					result = Locale.t("DIALOG_387");
					break;
				case Type.DEGENERACY:
					result = Locale.t("DIALOG_423");
					break;
				case Type.DAILY_REENTER_LIMIT:
					result = Locale.t("DIALOG_488");
					break;
				case Type.ACTIVESKILL_BLOCK_LIMIT:
					result = Locale.t(string.Empty);
					break;
				case Type.ONESPECIFICMONSTER_ALLMAX:
					// Builds a Card from the stored monster id only to read its name for the
					// message.
					result = Locale.t("DIALOG_1025", "@monster", new Card(typeValues1[0]).name);
					break;
				case Type.ONLY_EQUAL_STARS:
					result = Locale.t("DIALOG_1074", "@stars", typeValues1[0]);
					break;
				case Type.LESS_THANOR_EQ_STARS:
					result = Locale.t("DIALOG_1075", "@stars", typeValues1[0]);
					break;
				case Type.MATCH_ALL_MONSTER_CONDITION:
					result = Locale.t("DIALOG_1081");
					break;
				case Type.MATCH_AT_LEAST_ONE_MONSTER_CONDITION:
					result = Locale.t("DIALOG_1082");
					break;
				}
				return result;
			}
		}

		/// <summary>
		/// Walks the entries from last to first, so the text nests from the end. For three entries
		/// A, B, C it is C, then LABEL_811 joining B and C, then LABEL_811_1 joining A in front of
		/// that result. A single entry gives just its name, and an empty list gives an empty
		/// string.
		/// </summary>
		private string raceTypeToString()
		{
			string text = string.Empty;
			for (int i = typeValues1.Count - 1; i >= 0; i--)
			{
				string raceName = Common.Race2Name((Monster.RacialType)typeValues1[i]);
				// A positive count in typeValues2 prefixes the name with a localized count;
				// MEMBER_RACE uses LABEL_812_1 and ONLY_RACE uses LABEL_812.
				if (typeValues2[i] > 0)
				{
					raceName = Locale.t((type == Type.MEMBER_RACE) ? "LABEL_812_1" : "LABEL_812", "@num", typeValues2[i]) + raceName;
				}
				if (i == typeValues1.Count - 1)
				{
					text = raceName;
				}
				else if (i == typeValues1.Count - 2)
				{
					text = Locale.t("LABEL_811", "@type1", raceName, "@type2", text);
				}
				else
				{
					text = Locale.t("LABEL_811_1", "@type1", raceName, "@type2", text);
				}
			}
			return text;
		}

		/// <summary>
		/// Same right-to-left joining as raceTypeToString but over element ids. For the count
		/// prefix, MEMBER_ATTRIBUTE uses LABEL_812_1 and other types use LABEL_812.
		/// </summary>
		private string elementTypeToString()
		{
			string text = string.Empty;
			for (int i = typeValues1.Count - 1; i >= 0; i--)
			{
				string elementName = Common.Element2Name((Element.ID)typeValues1[i]);
				if (typeValues2[i] > 0)
				{
					elementName = Locale.t((type == Type.MEMBER_ATTRIBUTE) ? "LABEL_812_1" : "LABEL_812", "@num", typeValues2[i]) + elementName;
				}
				if (i == typeValues1.Count - 1)
				{
					text = elementName;
				}
				else if (i == typeValues1.Count - 2)
				{
					text = Locale.t("LABEL_811", "@type1", elementName, "@type2", text);
				}
				else
				{
					text = Locale.t("LABEL_811_1", "@type1", elementName, "@type2", text);
				}
			}
			return text;
		}
	}

	public int floorId;

	public int stageId;

	public int floorIndex;

	public int monsterId;

	public Difficulty difficulty;

	public int exp;

	/// <summary>
	/// Raw stamina cost from the data. The stamina getter may halve it, while ToString writes this
	/// raw value.
	/// </summary>
	private int _stamina;

	private int _staminaSP;

	public int waveCount;

	public string name;

	public int maxTeamCost;

	public int extraWaveCount;

	public TutorialController.Step turorialStep = TutorialController.Step.PHASE_OVER;

	public bool isHellFloor;

	public int multiplayStamina;

	public bool updateInfoFromServer;

	public int startTimeStamp;

	public int endTimeStamp;

	/// <summary>
	/// These defaults apply only to the parameterless constructor; the data constructor overwrites
	/// both from the record. Team size checks in ValidateTeam read the limitation dictionaries, not
	/// these fields.
	/// </summary>
	public int teamMinMember = 1;

	public int teamMaxMember = 6;

	public List<Monster.RacialType> teamRacialTypes = new List<Monster.RacialType>();

	public List<Element.ID> teamAttributes = new List<Element.ID>();

	public List<Monster.RacialType> onlyRacialTypes = new List<Monster.RacialType>();

	public List<Element.ID> onlyAttributes = new List<Element.ID>();

	/// <summary>
	/// Static limitation string. Entries are separated by commas, and each is written as
	/// type@value1@value2. UpdateLimitations parses it into the three groups below.
	/// </summary>
	public string limitation = string.Empty;

	public OBDEZA.MIntParam _zeroRetry_ExtraCondition = new OBDEZA.MIntParam();

	public OBDEZA.MIntParam _round_ExtraCondition = new OBDEZA.MIntParam();

	public OBDEZA.MIntParam _combo_ExtraCondition = new OBDEZA.MIntParam();

	public OBDEZA.MIntParam _damage_ExtraCondition = new OBDEZA.MIntParam();

	public OBDEZA.MIntParam[] _cardsId_ExtraCondition = new OBDEZA.MIntParam[0];

	public OBDEZA.MIntParam _matchCardIdAmount_ExtraCondition = new OBDEZA.MIntParam(1);

	public int isFloorScoreMode;

	public int gemSkinId;

	public bool enemyAttackCounterElement;

	private bool _useFullScreenAVG;

	private Floor _previousFloor;

	private Floor _nextFloor;

	private bool _isCleared;

	public int addTurnsValue;

	public bool unlockByItem;

	public int requiredItemAmount;

	public bool isChallengeFloor;

	public bool isAwakeningFloor;

	private bool _isNoRetry;

	private GameJSON.RechallengeRecordList _rechallengeRecordList;

	public int relatedFloorId;

	private bool _isRankingAvailable;

	public int[] challengeMonsterIds = new int[0];

	public string scoreHistory = string.Empty;

	public List<Wave> waves = new List<Wave>();

	private int ONLY_TO_RACE_ELEMENT = 10;

	/// <summary>
	/// -1 marks no turn limit; isLimitedTurn is true only for values above zero.
	/// </summary>
	public int limitedTurns = -1;

	/// <summary>
	/// -1 means no multiplier. The data constructor replaces it with the ENEMY_HP_BUFF value
	/// divided by 100 when that limitation exists.
	/// </summary>
	public float hpMultiply = -1f;

	public float attackMultiply = -1f;

	public float defMultiply = -1f;

	/// <summary>
	/// AddLimit decides the group for each type. Group A holds whole-team rules: member counts, the
	/// one-maxed-monster rule, star limits and monster-id matches. Group B holds per-card race and
	/// attribute rules plus degeneracy, daily re-entry and active-skill limits. Group C holds cost,
	/// turn, same-leader-helper, enemy buffs, wave count and time values.
	/// </summary>
	public Dictionary<Limitation.Type, Limitation> limitationGroupA = new Dictionary<Limitation.Type, Limitation>();

	public Dictionary<Limitation.Type, Limitation> limitationGroupB = new Dictionary<Limitation.Type, Limitation>();

	public Dictionary<Limitation.Type, Limitation> limitationGroupC = new Dictionary<Limitation.Type, Limitation>();

	/// <summary>
	/// Set when a dynamic value was merged into an entry that came from the static string. Such an
	/// entry cannot be split apart again, so UpdateDynamicLimitations rebuilds every group from the
	/// static string first.
	/// </summary>
	private bool _dynamicMerged;

	private string[] _startScript = new string[0];

	private string[] _bossScript = new string[0];

	private string[] _endScript = new string[0];

	private string[] _gameOverScript = new string[0];

	public bool enableScript = true;

	/// <summary>
	/// DateTime.Now is only the default for the parameterless constructor; the data constructor
	/// converts the record's timestamps with Common.getDateTime.
	/// </summary>
	public DateTime startTime = DateTime.Now;

	public DateTime endTime = DateTime.Now;

	public GameJSON.Floor jsonData;

	/// <summary>
	/// When the stage's bonus is STAMINA the cost is halved and rounded up: a stored 5 gives
	/// ceil(2.5) = 3, and a stored 1 gives 1. The setter stores the raw value, so a value read back
	/// can differ from the one set.
	/// </summary>
	public int stamina
	{
		get
		{
			return (stage.bonusType != StageBonus.BonusType.STAMINA) ? _stamina : Mathf.CeilToInt((float)_stamina / 2f);
		}
		set
		{
			_stamina = value;
		}
	}

	public int staminaSP
	{
		get
		{
			return _staminaSP;
		}
		set
		{
			_staminaSP = value;
		}
	}

	/// <summary>
	/// Null waves and null wave entries are skipped. The result is true when any wave has a
	/// positive waveSkillId.
	/// </summary>
	public bool HasWaveSkill
	{
		get
		{
			if (waves == null)
			{
				return false;
			}
			return waves.Any((Wave w) => w != null && w.waveSkillId > 0);
		}
	}

	public Stage.StoneType stoneType
	{
		get
		{
			return stage.stoneType;
		}
	}

	/// <summary>
	/// Without a DAILY_REENTER_LIMIT entry in group B the floor reports 1 remaining entry.
	/// Otherwise the result is the limit minus limitCount from this floor's record in
	/// repeatChallengeRecord, or the full limit when there is no record. For a limit of 3 and a
	/// limitCount of 1 it returns 2. The result goes below zero when limitCount exceeds the limit,
	/// and isLocked treats zero or less as locked for PARTY_MODE stages.
	/// </summary>
	public int todayRemainingReEntryAvailable
	{
		get
		{
			if (!limitationGroupB.ContainsKey(Limitation.Type.DAILY_REENTER_LIMIT))
			{
				return 1;
			}
			foreach (GameJSON.ReChallengeInfo item in Game.runtimeData.repeatChallengeRecord)
			{
				if (item.floorId == floorId)
				{
					return limitationGroupB[Limitation.Type.DAILY_REENTER_LIMIT].typeValues1[0] - item.limitCount;
				}
			}
			return limitationGroupB[Limitation.Type.DAILY_REENTER_LIMIT].typeValues1[0];
		}
	}

	/// <summary>
	/// Returns 1 only when the ACTIVESKILL_BLOCK_LIMIT value is exactly 1. A missing entry, 0 or
	/// any other value gives 0.
	/// </summary>
	public int activeSkillLimitation
	{
		get
		{
			int result;
			if (!limitationGroupB.ContainsKey(Limitation.Type.ACTIVESKILL_BLOCK_LIMIT))
			{
				result = 0;
			}
			else if (limitationGroupB[Limitation.Type.ACTIVESKILL_BLOCK_LIMIT].typeValues1[0] == 0)
			{
				result = 0;
			}
			else if (limitationGroupB[Limitation.Type.ACTIVESKILL_BLOCK_LIMIT].typeValues1[0] == 1)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	public bool hasTimeLimitation
	{
		get
		{
			return limitationGroupC.ContainsKey(Limitation.Type.MAX_TIME);
		}
	}

	/// <summary>
	/// Returns -1 when group C has no MAX_TIME entry, otherwise its first value.
	/// </summary>
	public int timeLimitation
	{
		get
		{
			if (limitationGroupC.ContainsKey(Limitation.Type.MAX_TIME))
			{
				return limitationGroupC[Limitation.Type.MAX_TIME].typeValues1[0];
			}
			return -1;
		}
	}

	public bool useFullScreenAVG
	{
		get
		{
			return _useFullScreenAVG;
		}
	}

	/// <summary>
	/// Looked up in Game.database.stages by stageId on every access, so the stage must be loaded
	/// before any property that reads it is used.
	/// </summary>
	public virtual Stage stage
	{
		get
		{
			return Game.database.stages[stageId];
		}
	}

	/// <summary>
	/// Only a found neighbour is cached. When floorIndex - 1 is absent from the stage, null is
	/// returned and the lookup repeats on the next call. nextFloor works the same way with
	/// floorIndex + 1.
	/// </summary>
	public Floor previousFloor
	{
		get
		{
			if (_previousFloor != null)
			{
				return _previousFloor;
			}
			if (stage.floors.ContainsKey(floorIndex - 1))
			{
				_previousFloor = stage.floors[floorIndex - 1];
			}
			return _previousFloor;
		}
	}

	public Floor nextFloor
	{
		get
		{
			if (_nextFloor != null)
			{
				return _nextFloor;
			}
			if (stage.floors.ContainsKey(floorIndex + 1))
			{
				_nextFloor = stage.floors[floorIndex + 1];
			}
			return _nextFloor;
		}
	}

	/// <summary>
	/// Caches only a true result. Once completedFloorIds contains floorId, this object stays
	/// cleared even if that set later changes. A false result is looked up again on each call. With
	/// no user loaded it returns false without caching.
	/// </summary>
	public bool isCleared
	{
		get
		{
			if (_isCleared)
			{
				return true;
			}
			if (Game.runtimeData.user != null)
			{
				_isCleared = Game.runtimeData.user.completedFloorIds.Contains(floorId);
				return _isCleared;
			}
			return false;
		}
	}

	/// <summary>
	/// The checks run in a fixed order and the first matching rule decides. In stage 1 and ONEOFF
	/// stages a floor is available only while it is uncleared and its predecessor is cleared, so
	/// clearing it makes it unavailable. isEliteFloor implies isChallengeFloor, so the elite rule
	/// must stay ahead of the challenge rule; otherwise elite floors would open once the normal
	/// floors are cleared.
	/// </summary>
	public bool isAvailable
	{
		get
		{
			if (stage.showAllFloors)
			{
				return true;
			}
			if (relatedFloorId != 0)
			{
				// relatedFloorId ties availability to clearing another floor and skips every rule
				// below.
				return Game.runtimeData.user.completedFloorIds.Contains(relatedFloorId);
			}
			if (stage.stageId == 1 || stage.type == Stage.Type.ONEOFF)
			{
				return !isCleared && ((previousFloor == null) ? true : previousFloor.isCleared);
			}
			if (isEliteFloor)
			{
				return stage.isChallengeFloorCleared;
			}
			if (isChallengeFloor)
			{
				return stage.isNormalFloorCleared;
			}
			if (unlockByItem)
			{
				return true;
			}
			return (previousFloor != null) ? previousFloor.isCleared : true;
		}
	}

	public bool isNew
	{
		get
		{
			// Challenge floors never report as new; other floors are new until their id appears in
			// completedFloorIds.
			return (!isChallengeFloor) ? (!Game.runtimeData.user.completedFloorIds.Contains(floorId)) : false;
		}
	}

	/// <summary>
	/// The stage type picks the rule. UNLOCK_SOON compares the current UTC time with startTime, and
	/// elite floors need the weekly hell floor conditions. Event stages are locked outside the
	/// startTime to endTime period, and PARTY_MODE floors are locked when no daily re-entry
	/// remains. Any other floor is locked only if runtime data lists its id.
	/// </summary>
	public bool isLocked
	{
		get
		{
			if (stage.type == Stage.Type.UNLOCK_SOON)
			{
				return Common.timeAfterDateTime(Common.UtcNow, startTime);
			}
			if (isEliteFloor)
			{
				return !checkIfWeeklyHellFloorUnlockToPlayer();
			}
			if (stage.type == Stage.Type.EVENT_STAGE || stage.type == Stage.Type.EVENT_SCORE)
			{
				int timeZone = Native.SystemInformation.TimeZone;
				return !Common.timeWithinPeriod(startTime, endTime, Common.UtcNow);
			}
			if (stage.type == Stage.Type.PARTY_MODE)
			{
				return todayRemainingReEntryAvailable <= 0;
			}
			return Game.runtimeData.lockedFloorIds.Contains(floorId);
		}
	}

	/// <summary>
	/// A challenge floor is elite when it names at least one challenge monster. The field
	/// initializer and the data constructor set challengeMonsterIds to an empty array rather than
	/// null.
	/// </summary>
	public bool isEliteFloor
	{
		get
		{
			return isChallengeFloor && challengeMonsterIds.Length > 0;
		}
	}

	public string lockedMessage
	{
		get
		{
			switch (stage.type)
			{
			case Stage.Type.UNLOCK_SOON:
				return Locale.t("LABEL_181");
			case Stage.Type.EVENT_STAGE:
			case Stage.Type.EVENT_SCORE:
				return string.Empty;
			default:
				return Locale.t("LABEL_117");
			}
		}
	}

	public bool isLimitedCost
	{
		get
		{
			return maxTeamCost > 0;
		}
	}

	public bool isLimitedTurn
	{
		get
		{
			return limitedTurns > 0;
		}
	}

	public bool haveLimitation
	{
		get
		{
			return limitationGroupA.Count > 0 || limitationGroupB.Count > 0 || limitationGroupC.Count > 0;
		}
	}

	/// <summary>
	/// Same test as isItemCollected. When the stage has no required item (id 0) the collected count
	/// is 0, so the result is true only if requiredItemAmount is 0 or less.
	/// </summary>
	public bool unlocked
	{
		get
		{
			return itemCollected >= requiredItemAmount;
		}
	}

	public int requiredItemId
	{
		get
		{
			return stage.requiredItemId;
		}
	}

	public int itemCollected
	{
		get
		{
			return (requiredItemId != 0) ? Game.runtimeData.user.inventory.ItemCount(requiredItemId) : 0;
		}
	}

	public bool isItemCollected
	{
		get
		{
			return itemCollected >= requiredItemAmount;
		}
	}

	/// <summary>
	/// Needs the floor cleared and the first UserStars record for this floor to hold all three
	/// stars; no matching record gives false.
	/// </summary>
	public bool isStarsCleared
	{
		get
		{
			if (!isCleared)
			{
				return false;
			}
			if (Game.runtimeData.user.userStars != null)
			{
				foreach (GameJSON.UserStars item in Game.runtimeData.user.userStars)
				{
					if (item.floorId == floorId)
					{
						return item.haveStar1 && item.haveStar2 && item.haveStar3;
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// UNLIMITED and GAIN_SCORE_BY_MONSTER_KILL stages count as no-retry whatever the floor data
	/// says.
	/// </summary>
	public bool isNoRetry
	{
		get
		{
			return _isNoRetry || stage.type == Stage.Type.UNLIMITED || stage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL;
		}
	}

	public bool isPlayed
	{
		get
		{
			return Game.runtimeData.playedFloorIds.Contains(floorId);
		}
	}

	/// <summary>
	/// A non-null override in Game.runtimeData replaces this floor's own script lines. The other
	/// three script properties below follow the same rule.
	/// </summary>
	public string[] startScript
	{
		get
		{
			return (Game.runtimeData.overrideStartScript == null) ? _startScript : Game.runtimeData.overrideStartScript;
		}
	}

	public string[] bossScript
	{
		get
		{
			return (Game.runtimeData.overrideBossScript == null) ? _bossScript : Game.runtimeData.overrideBossScript;
		}
	}

	public string[] endScript
	{
		get
		{
			return (Game.runtimeData.overrideEndScript == null) ? _endScript : Game.runtimeData.overrideEndScript;
		}
	}

	public string[] gameOverScript
	{
		get
		{
			return (Game.runtimeData.overrideGameOverScript == null) ? _gameOverScript : Game.runtimeData.overrideGameOverScript;
		}
	}

	/// <summary>
	/// Linear search for the first record with this floorId. Returns null when the list is null or
	/// has no match.
	/// </summary>
	public GameJSON.ReChallengeInfo rechallengeInfo
	{
		get
		{
			if (Game.runtimeData.repeatChallengeRecord != null)
			{
				for (int i = 0; i < Game.runtimeData.repeatChallengeRecord.Count; i++)
				{
					if (Game.runtimeData.repeatChallengeRecord[i].floorId == floorId)
					{
						return Game.runtimeData.repeatChallengeRecord[i];
					}
				}
			}
			return null;
		}
	}

	public GameJSON.RechallengeRecordList rechallengeRecordList
	{
		get
		{
			return _rechallengeRecordList;
		}
		set
		{
			_rechallengeRecordList = value;
		}
	}

	/// <summary>
	/// Reports false for any floor that is not available, whatever the stored flag says. The setter
	/// is private, so only the data constructor writes it.
	/// </summary>
	public bool isRankingAvailable
	{
		get
		{
			if (!isAvailable)
			{
				return false;
			}
			return _isRankingAvailable;
		}
		private set
		{
			_isRankingAvailable = value;
		}
	}

	/// <summary>
	/// Uses the battle music mapped to the stage's scene and falls back to BATTLE; bossMusic falls
	/// back to BOSS the same way.
	/// </summary>
	public TOS.BgmId battleMusic
	{
		get
		{
			if (Game.database.scenesBattleBgm.ContainsKey(stage.scene))
			{
				return Game.database.scenesBattleBgm[stage.scene];
			}
			return TOS.BgmId.BATTLE;
		}
	}

	public TOS.BgmId bossMusic
	{
		get
		{
			if (Game.database.scenesBossBgm.ContainsKey(stage.scene))
			{
				return Game.database.scenesBossBgm[stage.scene];
			}
			return TOS.BgmId.BOSS;
		}
	}

	/// <summary>
	/// Leaves every field at its initializer, so the limitation groups stay empty until limitation
	/// is set and UpdateLimitations is called.
	/// </summary>
	public Floor()
	{
	}

	/// <summary>
	/// Copies the record field by field, then parses the limitations. UpdateLimitations must run
	/// after limitation is assigned and before group C is read for WAVE_COUNT_BUFF, ENEMY_HP_BUFF
	/// and ENEMY_ATTACK_BUFF. Run later, it would leave addTurnsValue at 0 and both multipliers at
	/// -1.
	/// </summary>
	public Floor(GameJSON.Floor data)
	{
		jsonData = data;
		floorId = data.floorId;
		stageId = data.stageId;
		floorIndex = data.floorIndex;
		monsterId = data.monsterId;
		stamina = data.stamina;
		waveCount = data.waveCount;
		// A tutorial name that does not parse as a TutorialController.Step falls back to
		// PHASE_OVER. This includes null, which makes Enum.Parse throw.
		if (data.tutorialStep != string.Empty)
		{
			try
			{
				turorialStep = (TutorialController.Step)Enum.Parse(typeof(TutorialController.Step), data.tutorialStep);
			}
			catch
			{
				turorialStep = TutorialController.Step.PHASE_OVER;
			}
		}
		name = data.title;
		maxTeamCost = data.maxTeamCost;
		isChallengeFloor = data.isChallengeFloor;
		unlockByItem = data.unlockByItem;
		limitedTurns = data.limitedTurns;
		limitation = data.limitation;
		if (!string.IsNullOrEmpty(data.bossScript))
		{
			// Splitting on '\n' and trimming each line also strips a trailing '\r' left by CRLF
			// text, along with leading indentation.
			_bossScript = data.bossScript.Split('\n');
			for (int i = 0; i < _bossScript.Length; i++)
			{
				_bossScript[i] = _bossScript[i].Trim();
			}
		}
		if (!string.IsNullOrEmpty(data.startScript))
		{
			_startScript = data.startScript.Split('\n');
			// The loop bound and the element writes both use _startScript, so an override set in
			// runtime data does not affect trimming.
			for (int j = 0; j < _startScript.Length; j++)
			{
				_startScript[j] = _startScript[j].Trim();
			}
		}
		requiredItemAmount = data.requiredItemAmount;
		_isNoRetry = data.isNoRetry;
		relatedFloorId = data.relatedFloorId;
		if (!string.IsNullOrEmpty(data.endScript))
		{
			_endScript = data.endScript.Split('\n');
			for (int k = 0; k < _endScript.Length; k++)
			{
				_endScript[k] = _endScript[k].Trim();
			}
		}
		isRankingAvailable = data.isRankingAvailable;
		startTime = Common.getDateTime(data.startTime);
		endTime = Common.getDateTime(data.endTime);
		startTimeStamp = data.startTime;
		endTimeStamp = data.endTime;
		teamMinMember = data.teamMinMember;
		teamMaxMember = data.teamMaxMember;
		// Null lists in the record leave the empty defaults in place, so these two lists are not
		// null after construction.
		if (data.teamRacialTypes != null)
		{
			teamRacialTypes = data.teamRacialTypes.Select((int racialType) => (Monster.RacialType)racialType).ToList();
		}
		if (data.teamAttributes != null)
		{
			teamAttributes = data.teamAttributes.Select((int attribute) => (Element.ID)attribute).ToList();
		}
		extraWaveCount = data.extraWaveCount;
		multiplayStamina = data.multiplayStamina;
		if (data.challengeMonsterIds != null)
		{
			challengeMonsterIds = data.challengeMonsterIds;
		}
		else
		{
			challengeMonsterIds = new int[0];
		}
		scoreHistory = string.Empty;
		updateInfoFromServer = false;
		if (!string.IsNullOrEmpty(data.gameOverScript))
		{
			_gameOverScript = data.gameOverScript.Split('\n');
			for (int l = 0; l < _gameOverScript.Length; l++)
			{
				_gameOverScript[l] = _gameOverScript[l].Trim();
			}
		}
		UpdateLimitations();
		// addTurnsValue takes the first WAVE_COUNT_BUFF value and stays 0 when that entry is
		// absent.
		if (limitationGroupC.ContainsKey(Limitation.Type.WAVE_COUNT_BUFF))
		{
			addTurnsValue = limitationGroupC[Limitation.Type.WAVE_COUNT_BUFF].typeValues1[0];
		}
		int completeCount = 0;
		GameJSON.ReChallengeInfo reChallengeInfo = rechallengeInfo;
		if (reChallengeInfo != null && (limitationGroupC.ContainsKey(Limitation.Type.ENEMY_HP_BUFF) || limitationGroupC.ContainsKey(Limitation.Type.ENEMY_ATTACK_BUFF)))
		{
			completeCount = rechallengeInfo.completeCount;
		}
		if (limitationGroupC.ContainsKey(Limitation.Type.ENEMY_HP_BUFF))
		{
			// Stored as a percentage: a value of 150 gives hpMultiply 1.5, and 80 gives 0.8.
			// attackMultiply below is derived the same way.
			hpMultiply = (float)limitationGroupC[Limitation.Type.ENEMY_HP_BUFF].typeValues1[0] / 100f;
		}
		if (limitationGroupC.ContainsKey(Limitation.Type.ENEMY_ATTACK_BUFF))
		{
			attackMultiply = (float)limitationGroupC[Limitation.Type.ENEMY_ATTACK_BUFF].typeValues1[0] / 100f;
		}
		isFloorScoreMode = data.isFloorScoreMode;
		gemSkinId = data.gemType;
		// The record stores these flags as integers; only exactly 1 counts as true.
		enemyAttackCounterElement = data.enemyAttackCounterElement == 1;
		_useFullScreenAVG = (data.useFullScreenAVG == 1);
		isAwakeningFloor = (data.isAwakeningFloor == 1);
	}

	/// <summary>
	/// Replaces the dynamic limitations with those parsed from the given string while keeping the
	/// floor's static ones. If an earlier dynamic value was merged into a static entry, the groups
	/// are first rebuilt from the static string. Then every entry flagged needUpdate is removed,
	/// and the new string is added with needUpdate set. A null or empty string just removes the
	/// previous dynamic entries.
	/// </summary>
	public void UpdateDynamicLimitations(string limitation)
	{
		if (_dynamicMerged)
		{
			_dynamicMerged = false;
			limitationGroupA.Clear();
			limitationGroupB.Clear();
			limitationGroupC.Clear();
			UpdateLimitations();
		}
		// Keys are gathered first and removed afterwards, because removing from a Dictionary while
		// enumerating it throws InvalidOperationException.
		List<Limitation.Type> dynamicTypes = new List<Limitation.Type>();
		foreach (KeyValuePair<Limitation.Type, Limitation> item in limitationGroupA)
		{
			if (item.Value.needUpdate)
			{
				dynamicTypes.Add(item.Key);
			}
		}
		for (int i = 0; i < dynamicTypes.Count; i++)
		{
			limitationGroupA.Remove(dynamicTypes[i]);
		}
		dynamicTypes.Clear();
		foreach (KeyValuePair<Limitation.Type, Limitation> item in limitationGroupB)
		{
			if (item.Value.needUpdate)
			{
				dynamicTypes.Add(item.Key);
			}
		}
		for (int j = 0; j < dynamicTypes.Count; j++)
		{
			limitationGroupB.Remove(dynamicTypes[j]);
		}
		dynamicTypes.Clear();
		foreach (KeyValuePair<Limitation.Type, Limitation> item in limitationGroupC)
		{
			if (item.Value.needUpdate)
			{
				dynamicTypes.Add(item.Key);
			}
		}
		for (int k = 0; k < dynamicTypes.Count; k++)
		{
			limitationGroupC.Remove(dynamicTypes[k]);
		}
		dynamicTypes.Clear();
		if (!string.IsNullOrEmpty(limitation))
		{
			AddLimit(limitation, true);
		}
	}

	/// <summary>
	/// Adds the static string on top of whatever the groups already hold. The groups must be empty
	/// beforehand, or list-based types get their values appended a second time; that is why
	/// UpdateDynamicLimitations clears them before calling this.
	/// </summary>
	public void UpdateLimitations()
	{
		if (!string.IsNullOrEmpty(limitation))
		{
			AddLimit(limitation);
		}
	}

	/// <summary>
	/// Parses entries such as "3@2,4@5". Each comma-separated entry is split on '@' into a type
	/// number and up to two values, which default to 0. That example stores MIN_MEMBER 2 as
	/// MIN_AND_MAX_MEMBER (2, 0), then merges MAX_MEMBER 5 into the same entry, giving (2, 5). Type
	/// numbers with no case, including 0 for NONE, are dropped.
	/// </summary>
	private void AddLimit(string limitation, bool isDynamic = false)
	{
		string[] entries = limitation.Split(',');
		foreach (string entry in entries)
		{
			string[] parts = entry.Split('@');
			int typeNumber = MParser.ParseToInt(ref parts[0]);
			int value = 0;
			int value2 = 0;
			if (parts.Length > 1)
			{
				value = MParser.ParseToInt(ref parts[1]);
			}
			if (parts.Length > 2)
			{
				value2 = MParser.ParseToInt(ref parts[2]);
			}
			switch ((Limitation.Type)typeNumber)
			{
			case Limitation.Type.MAX_COST:
				AddLimiationToDict(limitationGroupC, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.MAX_TURN:
				AddLimiationToDict(limitationGroupC, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.MIN_MEMBER:
				// MIN_MEMBER and MAX_MEMBER fold into one MIN_AND_MAX_MEMBER entry, with 0 marking
				// the unset side. The description, the error text and ValidateTeam all read that
				// single range.
				AddLimiationToDict(limitationGroupA, Limitation.Type.MIN_AND_MAX_MEMBER, value, 0, isDynamic);
				break;
			case Limitation.Type.MAX_MEMBER:
				AddLimiationToDict(limitationGroupA, Limitation.Type.MIN_AND_MAX_MEMBER, 0, value, isDynamic);
				break;
			case Limitation.Type.MIN_AND_MAX_MEMBER:
				AddLimiationToDict(limitationGroupA, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.MEMBER_ATTRIBUTE:
				AddLimiationToDict(limitationGroupB, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.MEMBER_RACE:
				AddLimiationToDict(limitationGroupB, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.ONLY_ATTRIBUTE:
				AddLimiationToDict(limitationGroupB, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.ONLY_RACE:
				AddLimiationToDict(limitationGroupB, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.SAME_LEADER_HELPER:
				AddLimiationToDict(limitationGroupC, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.DEGENERACY:
				AddLimiationToDict(limitationGroupB, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.ENEMY_ATTACK_BUFF:
			case Limitation.Type.ENEMY_HP_BUFF:
			case Limitation.Type.WAVE_COUNT_BUFF:
			case Limitation.Type.TIME_BUFF:
			case Limitation.Type.MAX_TIME:
				AddLimiationToDict(limitationGroupC, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.DAILY_REENTER_LIMIT:
				AddLimiationToDict(limitationGroupB, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.ACTIVESKILL_BLOCK_LIMIT:
				AddLimiationToDict(limitationGroupB, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.ONESPECIFICMONSTER_ALLMAX:
				AddLimiationToDict(limitationGroupA, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.ONLY_EQUAL_STARS:
				AddLimiationToDict(limitationGroupA, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.LESS_THANOR_EQ_STARS:
				AddLimiationToDict(limitationGroupA, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.MATCH_ALL_MONSTER_CONDITION:
				AddLimiationToDict(limitationGroupA, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			case Limitation.Type.MATCH_AT_LEAST_ONE_MONSTER_CONDITION:
				AddLimiationToDict(limitationGroupA, (Limitation.Type)typeNumber, value, value2, isDynamic);
				break;
			}
		}
	}

	/// <summary>
	/// A new type creates a Limitation with one value pair. For an existing MIN_AND_MAX_MEMBER
	/// entry, only positive values overwrite the stored min or max. Every other type appends the
	/// pair, so "7@3@0,7@5@2" gives MEMBER_RACE lists [3, 5] and [0, 2]. The existing entry keeps
	/// its own needUpdate flag, so merging a dynamic pair into a static entry sets _dynamicMerged.
	/// </summary>
	public void AddLimiationToDict(Dictionary<Limitation.Type, Limitation> limitationGroup, Limitation.Type type, int value1, int value2, bool needUpdate = false)
	{
		if (limitationGroup.ContainsKey(type))
		{
			Limitation limitation = limitationGroup[type];
			if (needUpdate && !limitation.needUpdate)
			{
				_dynamicMerged = true;
			}
			if (type == Limitation.Type.MIN_AND_MAX_MEMBER)
			{
				if (value1 > 0)
				{
					limitation.typeValues1[0] = value1;
				}
				if (value2 > 0)
				{
					limitation.typeValues2[0] = value2;
				}
			}
			else
			{
				limitation.typeValues1.Add(value1);
				limitation.typeValues2.Add(value2);
			}
		}
		else
		{
			limitationGroup.Add(type, new Limitation(type, value1, value2, needUpdate));
		}
	}

	/// <summary>
	/// Checks one card against the race and attribute rules in group B and the star rules in group
	/// A, and returns that limitation's error at the first failure. Here only pairs with a count of
	/// zero or less apply. For MEMBER_RACE and MEMBER_ATTRIBUTE they are banned values; for
	/// ONLY_RACE and ONLY_ATTRIBUTE they form the allowed set. Pairs with a positive count are left
	/// to ValidateLimitedMember. A null card passes.
	/// </summary>
	public bool ValidateCard(Card card, out string error)
	{
		error = string.Empty;
		if (card == null)
		{
			return true;
		}
		if (limitationGroupB.TryGetValue(Limitation.Type.MEMBER_RACE, out Limitation value))
		{
			List<Monster.RacialType> bannedRaces = new List<Monster.RacialType>();
			for (int i = 0; i < value.typeValues1.Count; i++)
			{
				if (value.typeValues2[i] <= 0)
				{
					bannedRaces.Add((Monster.RacialType)value.typeValues1[i]);
				}
			}
			if (bannedRaces.Contains(card.type))
			{
				error = value.error;
				return false;
			}
		}
		if (limitationGroupB.TryGetValue(Limitation.Type.MEMBER_ATTRIBUTE, out value))
		{
			List<Element.ID> bannedElements = new List<Element.ID>();
			for (int j = 0; j < value.typeValues1.Count; j++)
			{
				if (value.typeValues2[j] <= 0)
				{
					bannedElements.Add((Element.ID)value.typeValues1[j]);
				}
			}
			if (bannedElements.Contains(card.element))
			{
				error = value.error;
				return false;
			}
		}
		if (limitationGroupB.TryGetValue(Limitation.Type.ONLY_RACE, out value))
		{
			List<Monster.RacialType> allowedRaces = new List<Monster.RacialType>();
			for (int k = 0; k < value.typeValues1.Count; k++)
			{
				if (value.typeValues2[k] <= 0)
				{
					allowedRaces.Add((Monster.RacialType)value.typeValues1[k]);
				}
			}
			// When every ONLY_RACE pair carries a positive count, the allowed list is empty and
			// any race passes here; ONLY_ATTRIBUTE below behaves the same.
			if (allowedRaces.Count > 0 && !allowedRaces.Contains(card.type))
			{
				error = value.error;
				return false;
			}
		}
		if (limitationGroupB.TryGetValue(Limitation.Type.ONLY_ATTRIBUTE, out value))
		{
			List<Element.ID> allowedElements = new List<Element.ID>();
			for (int l = 0; l < value.typeValues1.Count; l++)
			{
				if (value.typeValues2[l] <= 0)
				{
					allowedElements.Add((Element.ID)value.typeValues1[l]);
				}
			}
			if (allowedElements.Count > 0 && !allowedElements.Contains(card.element))
			{
				error = value.error;
				return false;
			}
		}
		// ONLY_EQUAL_STARS requires an exact star count and LESS_THANOR_EQ_STARS a maximum. Each
		// reads only the first value, so further pairs of the same type are ignored.
		if (limitationGroupA.TryGetValue(Limitation.Type.ONLY_EQUAL_STARS, out value))
		{
			int requiredStar = value.typeValues1[0];
			if (card != null && card.star != requiredStar)
			{
				error = value.error;
				return false;
			}
		}
		if (limitationGroupA.TryGetValue(Limitation.Type.LESS_THANOR_EQ_STARS, out value))
		{
			int maxStar = value.typeValues1[0];
			if (card != null && card.star > maxStar)
			{
				error = value.error;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Runs the checks in this order: member count, the one-maxed-monster rule, the two
	/// monster-match rules, then each card and the helper through ValidateCard. Race and attribute
	/// counts, total cost and the leader-helper rule come last. The first failure returns false
	/// with its limitation's error, so this order decides which message the player sees.
	/// </summary>
	public bool ValidateTeam(Team team, Card helperCard, out string error)
	{
		Limitation value;
		bool isValid = true;
		error = string.Empty;
		int minMember = 0;
		int maxMember = 0;
		Monster.RacialType racialType = Monster.RacialType.NONE;
		if (limitationGroupA.TryGetValue(Limitation.Type.MIN_AND_MAX_MEMBER, out value))
		{
			minMember = value.typeValues1[0];
			maxMember = value.typeValues2[0];
			// A side at 0 or below is unset. With (2, 0) a team of 1 fails; with (0, 5) a team of
			// 6 fails; with (2, 5) only counts 2 to 5 pass.
			isValid = ((maxMember <= 0) ? (team.count >= minMember) : ((minMember <= 0) ? (team.count <= maxMember) : (team.count >= minMember && team.count <= maxMember)));
			if (!isValid)
			{
				error = value.error;
				return isValid;
			}
		}
		// AddLimit never stores MIN_MEMBER or MAX_MEMBER under their own keys, so these two checks
		// only see entries added directly through AddLimiationToDict.
		if (limitationGroupA.TryGetValue(Limitation.Type.MIN_MEMBER, out value))
		{
			minMember = value.typeValues1[0];
			isValid = (team.count >= minMember);
			if (!isValid)
			{
				error = value.error;
				return isValid;
			}
		}
		if (limitationGroupA.TryGetValue(Limitation.Type.MAX_MEMBER, out value))
		{
			maxMember = value.typeValues1[0];
			isValid = (team.count <= maxMember);
			if (!isValid)
			{
				error = value.error;
				return isValid;
			}
		}
		// Passes only when the team holds exactly one copy of the monster and that copy reports
		// isDualMaxAndRefineLv4. The helper must also be absent or a different monster.
		if (limitationGroupA.TryGetValue(Limitation.Type.ONESPECIFICMONSTER_ALLMAX, out value))
		{
			int copyCount = 0;
			int monsterId = value.typeValues1[0];
			int maxedIndex = -1;
			for (int i = 0; i < team.cards.Count; i++)
			{
				if (team.cards[i] != null && team.cards[i].monsterId == monsterId)
				{
					copyCount++;
					if (team.cards[i].isDualMaxAndRefineLv4())
					{
						maxedIndex = i;
					}
				}
			}
			isValid = (copyCount == 1 && maxedIndex != -1 && (helperCard == null || helperCard.monsterId != monsterId));
			if (!isValid)
			{
				error = value.error;
				return isValid;
			}
		}
		// Every required id's count must be met. Counts start from typeValues2, drop once per
		// matching team card, stop at 0, and must sum to 0. For ids [100, 200] with counts [2, 1],
		// a team holding 100 three times leaves [0, 1] and fails. IndexOf matches only the first
		// position of an id listed twice.
		if (limitationGroupA.TryGetValue(Limitation.Type.MATCH_ALL_MONSTER_CONDITION, out value))
		{
			List<int> requiredMonsterIds = value.typeValues1;
			int[] remainingCounts = new int[requiredMonsterIds.Count];
			value.typeValues2.CopyTo(remainingCounts);
			int matchIndex = -1;
			for (int j = 0; j < team.cards.Count; j++)
			{
				if (team.cards[j] != null)
				{
					matchIndex = requiredMonsterIds.IndexOf(team.cards[j].monsterId);
					if (matchIndex != -1)
					{
						remainingCounts[matchIndex]--;
						remainingCounts[matchIndex] = ((remainingCounts[matchIndex] < 0) ? 0 : remainingCounts[matchIndex]);
					}
				}
			}
			int remainingTotal = 0;
			foreach (int remaining in remainingCounts)
			{
				remainingTotal += remaining;
			}
			isValid = (remainingTotal == 0);
			if (!isValid)
			{
				error = value.error;
				return isValid;
			}
		}
		// Passes when at least one required id's count is met, meaning any remaining count reaches
		// 0 or below; these counts are not clamped. With ids [100, 200] and counts [2, 1], one
		// card of 200 leaves [2, 0] and passes.
		if (limitationGroupA.TryGetValue(Limitation.Type.MATCH_AT_LEAST_ONE_MONSTER_CONDITION, out value))
		{
			List<int> requiredMonsterIds = value.typeValues1;
			int[] remainingCounts = new int[requiredMonsterIds.Count];
			value.typeValues2.CopyTo(remainingCounts);
			int matchIndex = -1;
			for (int k = 0; k < team.cards.Count; k++)
			{
				if (team.cards[k] != null)
				{
					matchIndex = requiredMonsterIds.IndexOf(team.cards[k].monsterId);
					if (matchIndex != -1)
					{
						remainingCounts[matchIndex]--;
					}
				}
			}
			// With no required ids the loop does nothing and isValid stays true, because every
			// earlier check either set it true or returned.
			foreach (int remaining in remainingCounts)
			{
				if (remaining <= 0)
				{
					isValid = true;
					break;
				}
				isValid = false;
			}
			if (!isValid)
			{
				error = value.error;
				return isValid;
			}
		}
		// The array from Team.GetCardArray feeds the per-card checks and the counts.
		// ValidateHelper takes its first and last elements as leader and helper.
		Card[] cardArray = Team.GetCardArray(team, helperCard);
		foreach (Card card in cardArray)
		{
			if (card != null)
			{
				isValid = ValidateCard(card, out error);
				if (!isValid)
				{
					return isValid;
				}
			}
		}
		// The helper is validated again on its own; ValidateCard returns true when it is null.
		isValid = ValidateCard(helperCard, out error);
		if (!isValid)
		{
			return isValid;
		}
		isValid = ValidateLimitedMember(cardArray, out error);
		if (!isValid)
		{
			return isValid;
		}
		if (limitationGroupC.TryGetValue(Limitation.Type.MAX_COST, out value))
		{
			// Compares team.totalCost with the MAX_COST value, not with the maxTeamCost field.
			isValid = (team.totalCost <= value.typeValues1[0]);
			if (!isValid)
			{
				error = value.error;
				return isValid;
			}
		}
		isValid = ValidateHelper(cardArray[0], cardArray[cardArray.Length - 1], out error);
		return isValid;
	}

	/// <summary>
	/// Handles the positive-count pairs that ValidateCard skips. For MEMBER_RACE and
	/// MEMBER_ATTRIBUTE the count is a maximum: with the pair (race 3, count 2), three race-3 cards
	/// fail. For ONLY_RACE and ONLY_ATTRIBUTE it is a minimum: with (element 1, count 2), a single
	/// element-1 card fails. Null cards are not counted.
	/// </summary>
	public bool ValidateLimitedMember(Card[] teamCards, out string error)
	{
		error = string.Empty;
		if (limitationGroupB.TryGetValue(Limitation.Type.MEMBER_RACE, out Limitation value))
		{
			for (int i = 0; i < value.typeValues1.Count; i++)
			{
				if (value.typeValues2[i] > 0)
				{
					int raceCount = 0;
					foreach (Card card in teamCards)
					{
						if (card != null && (int)card.type == value.typeValues1[i])
						{
							raceCount++;
						}
					}
					if (raceCount > value.typeValues2[i])
					{
						error = value.error;
						return false;
					}
				}
			}
		}
		if (limitationGroupB.TryGetValue(Limitation.Type.MEMBER_ATTRIBUTE, out value))
		{
			for (int j = 0; j < value.typeValues1.Count; j++)
			{
				if (value.typeValues2[j] > 0)
				{
					int elementCount = 0;
					foreach (Card card in teamCards)
					{
						if (card != null && (int)card.element == value.typeValues1[j])
						{
							elementCount++;
						}
					}
					if (elementCount > value.typeValues2[j])
					{
						error = value.error;
						return false;
					}
				}
			}
		}
		if (limitationGroupB.TryGetValue(Limitation.Type.ONLY_RACE, out value))
		{
			for (int k = 0; k < value.typeValues1.Count; k++)
			{
				if (value.typeValues2[k] > 0)
				{
					int raceCount = 0;
					foreach (Card card in teamCards)
					{
						if (card != null && (int)card.type == value.typeValues1[k])
						{
							raceCount++;
						}
					}
					if (raceCount < value.typeValues2[k])
					{
						error = value.error;
						return false;
					}
				}
			}
		}
		if (limitationGroupB.TryGetValue(Limitation.Type.ONLY_ATTRIBUTE, out value))
		{
			for (int l = 0; l < value.typeValues1.Count; l++)
			{
				if (value.typeValues2[l] > 0)
				{
					int elementCount = 0;
					foreach (Card card in teamCards)
					{
						if (card != null && (int)card.element == value.typeValues1[l])
						{
							elementCount++;
						}
					}
					if (elementCount < value.typeValues2[l])
					{
						error = value.error;
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Acts only when group C has SAME_LEADER_HELPER. Then both cards must be present and share a
	/// monsterId, or the method fails with that limitation's error. Without the rule any pair,
	/// including nulls, passes.
	/// </summary>
	public bool ValidateHelper(Card leaderCard, Card helperCard, out string error)
	{
		if (limitationGroupC.TryGetValue(Limitation.Type.SAME_LEADER_HELPER, out Limitation value) && (leaderCard == null || helperCard == null || leaderCard.monsterId != helperCard.monsterId))
		{
			error = value.error;
			return false;
		}
		error = string.Empty;
		return true;
	}

	/// <summary>
	/// Requires the stage's challenge floor to be cleared and every challenge monster to be
	/// collected. isLocked negates this result for elite floors.
	/// </summary>
	private bool checkIfWeeklyHellFloorUnlockToPlayer()
	{
		if (!stage.isChallengeFloorCleared)
		{
			return false;
		}
		return hasUserCollectedMonsterRequiredForWeeklyHellFloor();
	}

	/// <summary>
	/// An empty challengeMonsterIds array returns true.
	/// </summary>
	public bool hasUserCollectedMonsterRequiredForWeeklyHellFloor()
	{
		foreach (int monsterId in challengeMonsterIds)
		{
			if (!Game.runtimeData.collectedMonsterIds.Contains(monsterId))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Joins the floor's fields into one line with '|'. Script fields are the trimmed lines
	/// rejoined with '\n', and list fields are joined with ','. Booleans become "1" or "0", times
	/// are converted back to timestamps, and the fifteenth field is always empty. Stamina is
	/// written raw from _stamina, not halved.
	/// </summary>
	public override string ToString()
	{
		return string.Join("|", floorId.ToString(), stageId.ToString(), floorIndex.ToString(), monsterId.ToString(), _stamina.ToString(), waveCount.ToString(), ((int)turorialStep).ToString(), name, maxTeamCost.ToString(), isChallengeFloor ? "1" : "0", unlockByItem ? "1" : "0", limitedTurns.ToString(), string.Join("\n", _bossScript), string.Join("\n", _startScript), string.Empty, requiredItemAmount.ToString(), _isNoRetry ? "1" : "0", relatedFloorId.ToString(), string.Join("\n", _endScript), isRankingAvailable ? "1" : "0", Common.getTimeStampByDateTime(startTime).ToString(), Common.getTimeStampByDateTime(endTime).ToString(), teamMinMember.ToString(), teamMaxMember.ToString(), string.Join(",", teamRacialTypes.Select((Monster.RacialType x) => ((int)x).ToString()).ToArray()), string.Join(",", teamAttributes.Select((Element.ID x) => ((int)x).ToString()).ToArray()), limitation, extraWaveCount.ToString(), multiplayStamina.ToString(), string.Join(",", challengeMonsterIds.Select((int x) => x.ToString()).ToArray()), isFloorScoreMode.ToString(), gemSkinId.ToString(), isHellFloor ? "1" : "0");
	}

	/// <summary>
	/// Picks the entry at position i in group B's enumeration order; ElementAt walks the dictionary
	/// from its start on each call. For the daily re-entry rule, the remaining count from
	/// todayRemainingReEntryAvailable is shown instead of its description, which is empty for that
	/// type. Both are colored with RGB 255, 200, 0.
	/// </summary>
	public string getGroupBDescriptionAtIndex(int i)
	{
		if (limitationGroupB.ElementAt(i).Value.type == Limitation.Type.DAILY_REENTER_LIMIT)
		{
			return Common.ColorText(Locale.t("LABEL_1129", "@num", todayRemainingReEntryAvailable), 255, 200, 0);
		}
		return Common.ColorText(limitationGroupB.ElementAt(i).Value.description, 255, 200, 0);
	}
}
