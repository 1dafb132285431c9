/*
 * Plain data classes with only public fields give the shapes of the game's JSON payloads. Response
 * types derive from BaseJson, which carries the status and error fields and optional refreshed
 * user, card and item lists. Most of them hold their payload in a nested Data class derived from
 * BaseData. Fields with initializers, such as string.Empty or true, start from those values
 * instead of null, false or zero until something assigns them.
 */
using UnityEngine;
namespace GameJSON{
	/// <summary>
	/// Common envelope inherited by every response class here. respond, errorCode and the message
	/// fields carry the status, and the captcha, url, buttonLabel and wait fields go with some
	/// outcomes. Cards, items, crafts and essences arrive as string arrays, not typed objects.
	/// </summary>
	public class BaseJson{
		public string 	appUpdateGuideUrl = string.Empty;
		public int 		respond;
		public int 		errorCode;
		public string 	message;
		public string 	errorMessage;
		public string 	captchaMessage;
		public string	captchaImage;
		public string	url;
		public string	buttonLabel;
		public int		wait;
		public User		user;
		public string[] cards;
		public string[] stackableMonsters;
		public string[] items;
		public string[] dragonList;
		public string[] crafts;
		public string[] essences;
		public PlayerMissionProgress missionProgress;
		public ArenaUser arenaUser;
		public string[] imgDisplayLink;
	}

	/// <summary>
	/// Cooldown and MP are each given as a min and max pair.
	/// </summary>
	public class NormalSkill{
		public int skillId;
		public int minCoolDown;
		public int maxCoolDown;
		public int maxLevel;
		public int skillType;
		public int mpMin;
		public int mpMax;
	}

	public class LeaderSkill{
		public int skillId;
	}

	/// <summary>
	/// typeValue and normalSkillIds are parallel int arrays whose meaning depends on the string
	/// type.
	/// </summary>
	public class CombineNormalSkill{
		public int skillId;
		public int baseMonsterId;
		public int minLevel;
		public string type;
		public int[] typeValue;
		public int[] normalSkillIds;
	}

	public class TeamSkill{
		public int skillId;
		public int type;
		public string[] typeValue;
		public int skillType;
	}

	/// <summary>
	/// Card stats come as min/max pairs, while merge exp, sell coin, kill coin and enemy stats come
	/// as base or min plus an inc step. The five evolve materials are separate numbered fields
	/// rather than an array. Flag-like values are mixed: some are bool, others int.
	/// </summary>
	public class Monster{
		public int monsterId;
		public int seriesId;
		public int levelType;
		public int racialType;
		public int ingredientType;
		public int attribute;
		public int star;

		public int rare;
		public int size;
		public float width;
		public float height;
		public float displaySize;
		public int maxLevel;
		public int expType;
		public int attackDuration;
		public int leaderSkillId;
		public int normalSkillId;
		public int[] normalSkillId2;
		public int baseMergeExp;
		public int incMergeExp;
		public int baseSellCoin;
		public int incSellCoin;
		public int baseKillCoin;
		public int incKillCoin;
		public int evolveCoin;
		public int minCardHP;
		public int maxCardHP;
		public int minCardAttack;
		public int maxCardAttack;
		public int minCardRecover;
		public int maxCardRecover;
		public int minEnemyHP;
		public int incEnemyHP;
		public int minEnemyAttack;
		public int incEnemyAttack;
		public int minEnemyDefense;
		public int incEnemyDefense;
		public int evolveMonsterId;
		public int evolveMaterialMonsterId0;
		public int evolveMaterialMonsterId1;
		public int evolveMaterialMonsterId2;
		public int evolveMaterialMonsterId3;
		public int evolveMaterialMonsterId4;
		public int shadowOffsetX;
		public int shadowOffsetY;
		public string versionRelease;
		public int groupId;
		public int flags;

		public bool isUltimateEvolvable;
		public int maxRefineLevel;
		public int sceneBGMId;
		public bool isMultiSkillOption;
		public int supremeEvolveId;
		public int[] supremeEvolveSwitch;
		public int supremeEvolveRate;
		public int hpBonus;
		public int atkBonus;
		public int recoverBonus;
		public int mp;
		public int mpChargeType;
		public int score;
		public int arenaSkillId;
		public int isArenaAttackTeam;
		public int isArenaDefenseTeam;
		public int extractableSoul;
		public int bonus;
		public int stackableType;
		public int enableTokenRedeem;
		public int frameType;
		public int series_V17_Id;

		/// <summary>
		/// These fields start from non-null defaults, and shadowType starts at 1 rather than 0.
		/// </summary>
		public string monsterLabel = string.Empty;
		public int shadowType = 1;
		public string supremeEvolveMaterials = string.Empty;
		public string mpChargeValue = string.Empty;
		public string BGM_ID = string.Empty;
	}

	public partial class Card{
		public int cardId;
		public int created;
		public int monsterId;
		public int exp;
		public int level;
		public int skillLevel;
		public int extractableSoul;
		public int refineExp;
		public int refineLevel;
		public int skinId;
		public int skillExp;
		public int skinId2;
	}

	public class Item{
		public int itemId;
		public int amount;
	}

	public class Ingredient{
		public int monsterId;
		public int quantity;
	}

	/// <summary>
	/// shouldDisplayGuarantee starts true when nothing sets it.
	/// </summary>
	public class GuaranteeDraw{
		public int eventLuckyDrawId;
		public int drawCount;
		public bool shouldDisplayGuarantee = true;
	}

	public class KuJiDrawUser{
		public int id;
		public string[] drawInfo;
		public int kujiResetCount;
	}

	/// <summary>
	/// Nested Extras holds per-run statistics; maxAttack is a long while the other counters are
	/// int.
	/// </summary>
	public class RankingRecord{
		public class Extras{
			public int endWave;
			public int played;
			public int retry;
			public int restore;
			public int gamePlayTime;
			public int realTime;
			public int rounds;
			public long maxAttack;
			public int maxCombo;
			public int[] floorStars;
			public int unlimitedBadge;
			public string[] playersID;
			public string[] playersName;
		}
		/// <summary>
		/// A per-player PVE score split into a single-floor part, a total and a play count.
		/// </summary>
		public class SinglePlayerPVEScore{
			public int singleFloor;
			public int total;
			public int played;
		}
		public int rank;
		public string userString;
		public string helperCard;
		public string team;
		public int helperDragonId;
		public int[] dragonList;
		public Extras extras;
		public int created;
		public string[] multiplayUsers;
		public int completeCount;
		public int grade;
		public int score;
		public SinglePlayerPVEScore singlePlayerPVEScore;
	}

	/// <summary>
	/// Extends BaseUser with a helper's team, its cards and many int-coded status fields. The three
	/// text fields start as empty strings.
	/// </summary>
	public class Helper:BaseUser{
		public bool anonymous;
		public int earnFriendPoint;
		public int used;
		public int newMessageCount;
		public int lastMessageActivity;
		public Team team;
		public Card[] cards;
		public int multiplayGroup;
		public int feverId;
		public int unlimitedBadge;
		public int helperType;
		public int rentHelperEndTime;
		public int helperSuspend;
		public int playerSubName;
		public int arenaSubLevel;
		public int shouldShowSparkleEffect;
		public int isFbFd;

		public string profilePicUrl = string.Empty;
		public string playerInformation = string.Empty;
		public string runeEssenceInformation = string.Empty;
	}

	public class WorldmapSlotMachineInfo{
		public int worldmapSlotMachineCount;
		public int[] completeMissionId;
	}

	/// <summary>
	/// Shows the response pattern: the reward payload sits in a nested Data deriving from BaseData,
	/// next to the inherited envelope.
	/// </summary>
	public class V13DailyCheckinRewardInfo:BaseJson{
		public class Data:BaseData{
			public V13CheckinRewardData[] rewards;
			public int[] cardIds;
			public int[] stackableMonsterIds;
		}
		public Data data;
	}

	/// <summary>
	/// Both type and value are strings defaulting to empty, so a reward's meaning is read from
	/// text.
	/// </summary>
	public class V13CheckinRewardData{
		public string type = string.Empty;
		public string value = string.Empty;
	}

	public class WorldmapSlotMachine:BaseJson{
		public class Data:BaseData{
			public SlotMachineReward[] rewards;
			public int[] displayPattern;
			public int[] stackableMonsterIds;
		}
		public Data data;
	}

	/// <summary>
	/// Unlike V13CheckinRewardData, type and quantity are ints here and only value is a string.
	/// </summary>
	public class SlotMachineReward{
		public int type;
		public int qty;
		public string value = string.Empty;
	}

	/// <summary>
	/// Puts its fields directly on the BaseJson subclass rather than in a nested Data.
	/// </summary>
	public class FloorScoreObject:BaseJson{
		public int floorId;
		public int score;
	}

	public class AuthCode{
		public int created;
		public string code = string.Empty;
	}

	/// <summary>
	/// effective defaults to true.
	/// </summary>
	public class UrgentFloor{
		public int groupId;
		public bool effective = true;
	}

	/// <summary>
	/// values is a single string defaulting to empty, and its format depends on type.
	/// </summary>
	public class CompleteBonus{
		public int count;
		public int type;
		public string values = string.Empty;
	}

	public class UnlimitedFloorShare:BaseJson{
		public class Data:BaseData{
			public string imageLink = string.Empty;
		}
		public Data data;
	}

	public class UrgentFloorUpdate:BaseJson{
		public class Data:BaseData{
			public string[] notification;
		}
		public Data data;
	}

	/// <summary>
	/// Pairs a team index with its ordered card array.
	/// </summary>
	public class Team{
		public int index;
		public Card[] cards;
	}

	/// <summary>
	/// Holds int counters or markers rather than bools, one per feature.
	/// </summary>
	public class IsNewList {
		public int dailyCheckin;
		public int dailyCheckinV13;
		public int questionnaire;

		public int missionProgress;
		public int newPackageReward;
		public int newNormalReward;
		public int newMissionReward;
		public int newTimelimitedReward;

	}

}
