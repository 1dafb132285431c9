
/*
 * Declares multiplayer and display data: team and record envelopes, rank floor windows, skill draw
 * groups and rates, user statistics, monster skins, floor and stage stars, scrolling messages, the
 * story timeline and guild showroom entries. Most envelopes derive from BaseJson and expose a
 * nested Data, but StoryTimeLine and GuildShowRoom nest a Data that stands alone. The story
 * classes form a chain: StoryTimeLine.Data holds a StoryFullInfo, which holds StoryInfo entries,
 * each with SubStoryInfo entries, so one payload fills the whole tree.
 */
namespace GameJSON
{	
	public class MultiplayTeam : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public string[] alluserList;
			/// <summary>
			/// Created up front so team is not null even when the payload omits it.
			/// </summary>
			public Team team = new Team();
		}

	}

	public class MultiplayRankFloor
	{
		public int floorId;
		public int startTime;
		public int endTime;
	}

	public class MultiplaySkillDraw
	{
		/// <summary>
		/// Five fixed group arrays, one field per group, rather than a single jagged array.
		/// </summary>
		public int[] skillGp1;
		public int[] skillGp2;
		public int[] skillGp3;
		public int[] skillGp4;
		public int[] skillGp5;
	}

	public class MultiplaySkillGpRate
	{
		/// <summary>
		/// Eleven rate arrays numbered 1 through 11; nothing here ties them to the five skill
		/// groups above.
		/// </summary>
		public int[] skillRate1;
		public int[] skillRate2;
		public int[] skillRate3;
		public int[] skillRate4;
		public int[] skillRate5;
		public int[] skillRate6;
		public int[] skillRate7;
		public int[] skillRate8;
		public int[] skillRate9;
		public int[] skillRate10;
		public int[] skillRate11;
	}

	/// <summary>
	/// Carries a single message string, defaulting to empty, on top of BaseData.
	/// </summary>
	public class MultiplayCompsenate : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public string message = string.Empty;
		}
	}

	public class MultiplayRecord : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public MultiplayRecordData[] historyList;
			public string[] alluserList;
		}
	}

	/// <summary>
	/// One entry of MultiplayRecord.historyList; room and floor names default to empty.
	/// </summary>
	public class MultiplayRecordData
	{
		public int gameId;
		public int floorId;
		public int monsterId;
		public int startTime;
		public int rank;
		public int score;
		public string[] multiplayerResults;
		public string roomName = string.Empty;
		public string floorName = string.Empty;
	}

	public class MultiplayData
	{
		public string multiplayRootAlertMessage;

		public int currentStreak;				// 0
		public int maxStreak;					// 0
		
		/// <summary>
		/// Both stamina costs start at 5 rather than 0.
		/// </summary>
		public int rankModeStamina = 5;			// 5
		public int casualModeStamina = 5;		// 5
		public string casualModeDesc = string.Empty;
	}

	public class MonsterSkin
	{
		public int skinId;
		public int monsterId;
		
		/// <summary>
		/// Width and height are floats, while the shadow type and offsets are ints.
		/// </summary>
		public float width;
		public float height;
		
		public int shadowType;
		public int shadowOffsetX;
		public int shadowOffsetY;
		
		public int leaderSkill;
		
		public int normalSkill;
		public string normalSkillId2 = string.Empty;

		/// <summary>
		/// Card stats come as min and max pairs for HP, attack and recover.
		/// </summary>
		public int minCardHP;
		public int maxCardHP;
		
		public int minCardAttack;
		public int maxCardAttack;
		
		public int minCardRecover;
		public int maxCardRecover;

		public bool isSpinSkin;
		
		public int effectType;
	}

	public class FloorStars
	{
		public int floorId;
		
		public bool requireAllComplete;
		
		/// <summary>
		/// Each of the three conditions has its own start and end time and its own condition
		/// string, matched by number.
		/// </summary>
		public int condition1StartTime;
		public int condition1EndTime;

		public int condition2StartTime;
		public int condition2EndTime;

		public int condition3StartTime;
		public int condition3EndTime;

		public string condition_1 = string.Empty;
		public string condition_2 = string.Empty;
		public string condition_3 = string.Empty;
	}

	/// <summary>
	/// Per-user flags for the three stars of one floor, keyed by floorId.
	/// </summary>
	public class UserStars
	{
		public int floorId;

		public bool haveStar1;
		public bool haveStar2;
		public bool haveStar3;
		public bool achievementUnlock;
	}

	public class StageStars
	{
		public int diamondRequire;
		public int startTime;
		public int endTime;
		public string rewardInformation = string.Empty;
	}

	public class UserMultiplayData
	{
		public int scores;
		public int totalPlayed;
		public int totalCompleted;
		public int totalCombo;
		public int totalRounds;
		/// <summary>
		/// maxAttack is a long while the other totals are ints; winRate and averageCombo are
		/// floats.
		/// </summary>
		public long maxAttack;
		public int group;
		public int subGroup;
		public int maxStreak;
		public int currentStreak;
		public int rewardScores;
		public float winRate;
		public float averageCombo;
		public int wins;
	}

	public class ScrollingMessage
	{
		public int id;
		public int startTime;
		public int endTime;
		public int viewIndex;
		public string message = string.Empty;
		public string url = string.Empty;
	}

	public class StoryTimeLine : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{ 
			public StoryFullInfo story;

			public string[] refineMonsterDsiplay;
		}
	}

	public class StoryFullInfo
	{
		public StoryInfo[] storyTimeLine;
		public string[] refineStory;
		public string storyHeader = string.Empty;
	}

	public class StoryInfo
	{
		public string timeText = string.Empty;
		public string storyTitle = string.Empty;
		public string storyInfo = string.Empty;
		public int storyIcon;
		public SubStoryInfo[] subStory;
	}

	public class SubStoryInfo
	{
		public string displayName = string.Empty;
		public string displayIcon = string.Empty;
	}

	public class GuildShowRoom : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{
			public GuildShowRoomData[] showRoom;
		}
	}

	/// <summary>
	/// A room's item entries carry progress for the user, the first claimer and the best user.
	/// </summary>
	public class GuildShowRoomData
	{
		public int roomId;

		public string roomName = string.Empty;
		public string roomDesc = string.Empty;

		public GuildShowRoomItemData[] itemData;

		public int showRoomType;
	}

	public class GuildShowRoomItemData
	{
		public int id;
		public int totalCount;
		public int firstItemUid;
		public string firstItemUser = string.Empty;
		public bool isSelfClaimed;
		public int iconId;
		public int missionType;
		public string descriptionParams = string.Empty;
		public int currentProgress;
		public int targetedProgress;
		public string bestUserName = string.Empty;
		public int bestUserProgress;
		public int selfProgress;
	}

}
