/*
 * Declares data shapes for rune and essence crafting, selling, guild war missions, single-player
 * PVE, merit and check-in lists, and suggested teams. Classes that derive from BaseJson with a
 * nested Data act as response envelopes. The outer data field is typed with the nested class,
 * which either adds payload fields to BaseData or stands on its own. Shared item classes such as
 * RareRate, TypeRate, GuildWarMissionItem and GuildWarInfoData are referenced from several
 * envelopes, so changing one changes every response that embeds it.
 */
using System;
using System.Collections.Generic;

namespace GameJSON
{
	public class V13CheckinData
	{
		public int startTime;
		public int endTime;
		/// <summary>
		/// Reward lists are kept as raw strings; the code that reads them parses them.
		/// </summary>
		public string[] sevenDaysRewards;
		public string[] fourteenDaysRewards;
		public string[] twentyEightDaysRewards;
	}

	/// <summary>
	/// One rarity-to-rate pair; CraftPreview and EssencePreview both carry arrays of it.
	/// </summary>
	public class RareRate
	{
		public int rare;
		public int rate;
	}

	/// <summary>
	/// A rate attached to a typed value; value defaults to empty rather than null.
	/// </summary>
	public class TypeRate
	{
		public int rate;
		public int type;
		public string value = string.Empty;
	}

	public class CraftPreview : BaseJson
	{
		public Data data;

		/// <summary>
		/// Both preview Data classes stand alone instead of extending BaseData, unlike the sell
		/// results below.
		/// </summary>
		public new class Data
		{
			public RareRate[] rareRate;
			public TypeRate[] feverTypeRate;
		}
	}

	public class EssencePreview : BaseJson
	{
		public Data data;

		public new class Data
		{
			public RareRate[] rareRate;
			public TypeRate[] skillTypeRate;
		}
	}

	public class FeverItem
	{
		public int id;			// 1
		public int rare;		// 2
		public int maxLevel;	// 9
		public int raceType;	// 1
		public int attributeType; // 2
		public int seriesLimit;	// 1
		public int levelLimit;	// 32
		public int starLimit;	// 7
		public int feverType;	// 0
		
		public int chargeType;	// 0

		public int chargeValue; // 100

		public int bonusType;	// 0
		public string displayLabel = string.Empty;

		//these values show what the craft result will be
		public string skillValue1 = String.Empty;	// 1
		public string skillValue2 = String.Empty;	// 3
		public string skillValue3 = String.Empty;	// null
		public string skillValue4 = String.Empty;	// null
		public string skillValue5 = String.Empty;	// null

		/// <summary>
		/// Defaults to three pipe-separated zeros rather than an empty string.
		/// </summary>
		public string runeEssenceslots = "0|0|0";

		/// <summary>
		/// The numbered skill types run from 1 to 5 here; skillType6 and skillValue6 are declared
		/// separately at the end of the class.
		/// </summary>
		public int skillType1;	// 1
		public int skillType2;	// 3
		public int skillType3;	// -1
		public int skillType4;	// -1
		public int skillType5;	// -1

		public int baseSellCoin;		// 1000
		public int incSellCoin;			// 3000
		public int extractableSoul;		// 9
		
		public int size;				// 1
		public int width;				// 0
		public int height;				// 0
		public int displaySize;			// 1
		public int shadowOffsetX;		// 16
		public int shadowOffsetY;		// 44
		public int shadowType;			// 4
		public int feverSubType;		// 1
		public int genus;				// 1

		public int[] monsterLimit;
		public int specialCraftType;

		public int extraAttackUpOnEquippedMonster;
		public int extraRecoverUpOnEquippedMonster;
		public int extraHpUpOnEquippedMonster;
		public int skillType6;
		public string skillValue6 = string.Empty;
	}
	
	public class RuneItem
	{                              
		public int runeId;			 // 51230
		public int created;
		public int createType;		 // 0|1
		public int feverId;			 // 910
		public int craftType;		 // 0|4|5|8|10|11
		public int rare;			 // 5
		public int raceLimit;		 // -1
		public int attributeLimit;	 // -1
		public int seriesLimit;		 // -1
		public int levelLimit;		 // -1
		public int starLimit;		 // -1
		public int isEssence;		 // 0|1
		public int feverType;		 // 8|3
		public int feverSubType;	 // 2
		public int chargeType;		 // 1|0
		public int chargeValue;		 // 0
		public int bonusType;		 // 0
		
		/// <summary>
		/// This array starts empty, and so do the two lists below, so none of them is null unless a
		/// payload assigns null.
		/// </summary>
		public int[] runeEssenceInstalled = new int[0];
		
		public List<int> runeEssenceIds = new List<int>();					// only for runes
		public List<int> typeOfRuneEssenceSlots = new List<int>();		// 1|2|3
	}

	public class RuneEssenceGenusItem
	{
		public int rare;
		public int genusId;
		public int skillType;
		public int created;
		public int craftId;
		public string skillValue = string.Empty;
	}

	public class RuneEssenceItem
	{
		public int runeEssenceId;						// 6173
		public int created;
		public int genusId;
	}

	/// <summary>
	/// Same shape as RuneSell: a single totalSellCoin on top of BaseData.
	/// </summary>
	public class EssenceSell : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public int totalSellCoin;
		}
	}

	public class RuneSell : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public int totalSellCoin;
		}
	}

	/// <summary>
	/// Unlike most envelopes here, MeritData puts its string lists directly on the class, with no
	/// nested Data.
	/// </summary>
	public class MeritData : BaseJson
	{
		public string[] missionList;
		public string[] missionRewardList;
		public string[] currentMissionList;
		public string[] completeMissionList;
		public string[] claimedMissionList;
		public string[] updateMissionList;
	}

	/// <summary>
	/// Like MeritData, it keeps its list on the class itself rather than inside a Data payload.
	/// </summary>
	public class RuneSkill : BaseJson
	{
		public string[] runeSkillList;
	}

	public class MultiplaySeasons : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public MultiplaySeasonData[] seasonsData;
		}
	}

	/// <summary>
	/// One season's time window plus the user's multiplay record for it; MultiplaySeasons carries
	/// an array of these.
	/// </summary>
	public class MultiplaySeasonData
	{
		public int season;
		public int seasonStartTime;
		public int seasonEndTime;
		public UserMultiplayData multiplayRecord; 
	}

	public class GuildWarUserData : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public GuildWarInfoData guildWarData;
		}
	}

	/// <summary>
	/// Shared by GuildWarUserData and the floor clear result; it holds two mission item references
	/// and two messages that default to empty.
	/// </summary>
	public class GuildWarInfoData
	{
		public string message = string.Empty;
		public string eventMessage = string.Empty;
		public int lastMissionStaminaRestore;
		public int missionStaminaRestorePeriod;
		public GuildWarMissionItem playerMissionItem;
		public GuildWarMissionItem currentMissionItem;
	}

	/// <summary>
	/// This Data does not extend BaseData; it lists mission items together with two arrays of
	/// reward monster ids.
	/// </summary>
	public class GuildWarMission : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{
			public GuildWarMissionItem[] missionItems;
			public int[] rewardStackableMonsters;
			public int[] staminaSpendRewardStackableMonsters;
		}
	}

	public class GuildWarMissionList : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{
			public GuildWarMissionItem[] missionItems;
		}
	}

	/// <summary>
	/// Derives from BaseJson even though it is used as an item inside other payloads; every string
	/// field defaults to empty.
	/// </summary>
	public class GuildWarMissionItem : BaseJson
	{
		public string battleId = string.Empty;
		public int floorId;
		public string title = string.Empty;
		public string floorLimitation = string.Empty;
		public int monsterIcon;
		public string creatorUid = string.Empty;
		public string creatorName = string.Empty;
		public string progress = string.Empty;
		public string userProgress = string.Empty;
		public int remainingTime;
		public string comments = string.Empty;
		public int difficulty;
		public bool canEnter;
		public int playerUid;
		public string playerName = string.Empty;
	}

	public class SinglePlayerPVEInfo : BaseJson
	{
		public Data data;
		
		//subclasses
		public new class Data : BaseData
		{
			public SinglePlayerPVEInfoData singlePlayerPVEData;
		}
	}

	/// <summary>
	/// Reached through SinglePlayerPVEInfo.Data; it holds the ranking stage and monster ids plus
	/// two messages that default to empty.
	/// </summary>
	public class SinglePlayerPVEInfoData
	{
		public int rankingStageId;
		public int rankingMonsterId;
		public string eventMessage = string.Empty;
		public string rankingTitle = string.Empty;
	}

	public class SinglePlayerPVEMission : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{
			public SinglePlayerPVEMissionItem[] missionItems;
		}
	}

	/// <summary>
	/// Repeats the leading fields of GuildWarMissionItem, without the BaseJson base or the creator
	/// and progress data.
	/// </summary>
	public class SinglePlayerPVEMissionItem
	{
		public string battleId = string.Empty;
		public int floorId;
		public string title = string.Empty;
		public string floorLimitation = string.Empty;
		public int difficulty;
		public int monsterIcon;
	}

	public class SuggestedTeamInfo
	{
		public int cardId;
		public int monsterId;
		public int exp;
		public int level;
		public int skillLevel;
		public int refineLevel;
		public int dragonId;
	}

	/// <summary>
	/// A team of card entries; floorIds is a single string rather than an array, and it defaults to
	/// empty.
	/// </summary>
	public class SuggestedTeam
	{
		public SuggestedTeamInfo[] team;
		public bool canCustomize;
		public string floorIds = string.Empty;
	}

	//Guild Showroom UI 
	public class GuildWarRewardItem : BaseJson
	{
		/// <summary>
		/// Wraps one Reward value on a BaseJson base, with no nested Data.
		/// </summary>
		public Reward rewardItem;
	}
}
