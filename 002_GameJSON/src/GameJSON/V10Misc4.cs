
/*
 * Declares assorted configuration and response shapes: consumption costs, wave scripts, Facebook
 * friend lists, scheduled displays and announcements, the merchandise shop, challenge rewards,
 * sub-names, questionnaires, rechallenge records and mission progress. Most are flat data holders,
 * and the BaseJson subclasses wrap a nested Data that extends BaseData. Many string fields start
 * empty and some ints start at -1, so absent keys leave those defaults. Two classes add little:
 * Merchant reuses BonusData unchanged, and StageScheduledDisplay only adds a stage id to
 * ScheduledDisplay.
 */
namespace GameJSON
{
	public class ConsumeOptions
	{
		/// <summary>
		/// The first five costs have no initializer and start at 0; the remaining ones start at the
		/// values written beside them.
		/// </summary>
		public int runesRare1SecllCost;
		public int runesRare2SecllCost;
		public int runesRare3SecllCost;
		public int tokenDraw;
		public int kujiResetCost;
		public int friendPtDraw = 200;
		public int luckyDraw = 5;
		public int eventLuckyDraw = 5;
		public int newbieLuckyDraw = 5;
		public int increaseRunesInventory = 5;
		public int diamondDrawTen = 50;
		public int guildNameChangeCost = 10;
		public int kujiDrawCost = 5;
	}

	public class WaveScriptData
	{
		public string script = string.Empty;
		public int branchWave;
		/// <summary>
		/// Starts at -1 rather than 0, so index zero stays distinct from an unset value.
		/// </summary>
		public int waveIndex = -1;
	}

	/// <summary>
	/// The nesting mirrors a friends object that holds a data array of entries, each with a string
	/// id.
	/// </summary>
	public class FBFriendsListData
	{
		public Friends friends;

		public class Friends
		{
			public Data[] data;

			public class Data
			{
				public string id;
			}
		}
	}

	public class FBFriendsSentData
	{
		public string[] to;
	}
	
	public class ScheduledDisplay
	{
		public int startTime;
		public int endTime;
		public string message = string.Empty;
		public int[] iconIds;
		public string url = string.Empty;
		public string subMessage = string.Empty;
	}

	public class MenuItemSetting
	{
		public int id;
		public int type;
		public int startTime;
		public int endTime;
		public string message = string.Empty;
		public string url = string.Empty;
	}

	public class SpecialEventSkill
	{
		public int stageId;
		public int startTime;
		public int endTime;
		public int condition;
		public string[] conditionValue;
		public int triggerType;
		public float triggerValue;
		public int conditionValueCount;
	}

	public class AnnouncementInformation
	{
		public int eventStartTime;
		public int eventEndTime;
		public string type = string.Empty;
		public string imgUrl = string.Empty;
		public string title = string.Empty;
		public string info = string.Empty;
		public string externalUrl = string.Empty;
	}

	/// <summary>
	/// Inherits every ScheduledDisplay field and adds the stage the display belongs to.
	/// </summary>
	public class StageScheduledDisplay : ScheduledDisplay
	{
		public int stageID;
	}

	/// <summary>
	/// Declares no members of its own, so it has exactly the fields of BonusData under another
	/// name.
	/// </summary>
	public class Merchant : BonusData
	{
	}

	public class Merchandise  
	{
		public string title = string.Empty;
		public string id;
		public int type;
		public string value;
		public int price;
		public int quantity;
		public int remaining;
		public int total;
		public int specialType;
		/// <summary>
		/// Start and end times here are long, while the other classes in this file use int times.
		/// </summary>
		public long startTime;
		public long endTime;
		public int requireType;
		public string requireValue;
		public int requireAny;
		public bool canMultiplePurchase;
		public int itemAmount;
		public int likeCount;
		public bool userLiked;
		public int category;
		public int subCategory;
	}
		
	public class MerchandiseList : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public Merchandise[] merchandises;
			public PurchaseInfo purchaseInfo;
		}
	}

	/// <summary>
	/// All six entries are strings that start empty.
	/// </summary>
	public class PurchaseInfo
	{
		public string soul = string.Empty;
		public string evolve = string.Empty;
		public string upgrade= string.Empty;
		public string special= string.Empty;
		public string purchase = string.Empty;
		public string zentatix = string.Empty;
	}

	public class ChallengeRewardItem 
	{
		public int id;
		public int type;
		public string typeValue = string.Empty;
		public int amount;
		public int requireCompleteCount;
	}

	public class ChallengeRewards 
	{
		public ChallengeRewardItem[] rewardItems;
		/// <summary>
		/// Starts as an empty array, so a reward list without floor ids still has a zero-length
		/// array rather than null.
		/// </summary>
		public int[] challengeFloorIds = new int[0];
	}

	public class FloorBonus
	{
		public int floorId;
		public int startTime;
		public int endTime;
		public string message;
	}

	public class SubName
	{
		public int id;
		public int category;
		public int type;
		public int subNameLevel;
		
		public string requirement = string.Empty;
		public int progress;
		public int maxProgress;
		
		public bool hideTitle;
		public bool hideRequirement;
		
		public int rewardType;
		public string rewardValue = string.Empty;
	}

	public class UserSubname
	{
		public int id;
		public int progress;
		
		public int created;
	}

	public class TGSScore : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public string scoreMsg;
		}
	}

	public class EventStage
	{
		public int stageId;
		public string unlockMsg = string.Empty;
		public string msg = string.Empty;
		public string url = string.Empty;
	}

	public class UserAchievement
	{
		public int challengeDualMax;
		public int luckyDrawCount;	
		public int totalLogin;
		public int storyExtraCompleted;
		public int mainStorySeal;
		public int galleryCount;
		public int allMaxCount;
		public int userCreatetime;
	}

	public class MergeCompleteResult : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public int targetType;
			public int targetId;
		}
	}

	public class QuestionnaireInfo
	{
		public int startDate;
		public int endDate;
		public int resultDate;
	}

	public class Questionnaire : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public Question[] questions;
		}
	}

	public class Question
	{
		public int id = -1;
		public string title = string.Empty;
		public string[] options;
		public string message = string.Empty;
		public string url = string.Empty;
		/// <summary>
		/// answer starts as the text "-1" while selectedOption starts as the number -1, so both
		/// begin at -1, each in its own type.
		/// </summary>
		public string answer = "-1";
		public string imageUrl = string.Empty;
		public int selectedOption = -1;
		public string urlButtonTitle = string.Empty;
	}

	public class ReChallengeInfo
	{
		public int floorId;
		public int completeCount;
		public int rewardCount;
		public int[] monsterIds;
		public int limitCount;
	}

	public class RechallengeRecordList : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public RankingRecord[] record;
		}
	}

	/// <summary>
	/// Envelope for the PlayerMissionProgress below, which sits inside its Data.
	/// </summary>
	public class PlayerMissionProgressResultJSON : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public PlayerMissionProgress missionProgress;
		}
	}

	//json sent directly over the wire
	public class PlayerMissionProgress
	{
		/// <summary>
		/// Each progress value is held as a string or string array; this class does not parse them.
		/// </summary>
		public string dailyClearence = string.Empty;
		public string staminaSpend = string.Empty;
		public string[] floorProgress;
		public string[] killEnemyCount;
		public string[] monsterGetCount;
		public string guildMission = string.Empty;
		public string dailyCheckIn = string.Empty;
		public string dailyCheckInV13 = string.Empty;
		public string slotLuckydraw = string.Empty;
		public string[] loginCount;
	}

	public class SinglePlayerPVERanking : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public int sortingType = 76;
			public RankingRecord[] rankingUsers;
		}
	}

}
