
/*
 * Describes the server response for a cleared floor, plus the score breakdown it embeds.
 * FloorClear wraps a single Data payload whose fields cover rewards, evolutions, guild and
 * multiplayer results, and display messages. Its scoreInfo field points to a FloorScoreSystem and
 * singlePlayerPVE to a SinglePlayerPVEFloorCompleteData, so parsing one response fills all of
 * them. Several strings start empty and evolveIndex starts at -1, so a missing key leaves those
 * values instead of null or zero.
 */
namespace GameJSON
{
	public class FloorClear : BaseJson
	{
		/// <summary>
		/// Typed with the nested Data below; the new modifier on that class hides any inherited
		/// member of the same name from BaseJson.
		/// </summary>
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public int friendpoint;
			public int expGain;
			public int coinGain;
			public bool stageClear;
			public bool levelUp;
			public int diamonds;
			public int[] levelUpCardIds;
			public LootItem[] loots;
			public bool breakRecord;
			public bool ultimateEvolved;
			public int ultimateEvolveMonsterId;
			public int ultimateEvolvedCardId;
			public int guildExpBonus;
			public int guildCoinBonus;
			public bool firstExtraClear;
			public bool isMission;
			public int firstExtraClearMonsterId;
			public int refinedCardId;
			public string[] alluserList;
			public string[] multiplayerResults;
			public string multiplayTipsMessage;
			public bool floorStarAcquired;
			public string floorStarMessage;
			public ScrollingMessage[] scrollingMessageData;
			public int[] rewardItemList;
			/// <summary>
			/// These message strings start empty rather than null, so they keep that value when the
			/// payload omits the key.
			/// </summary>
			public string feverBonusMessage = string.Empty;
			public string floorCompleteMessageToGuild = string.Empty;
			public GuildWarMissionItem missionItem;
			public GuildWarInfoData guildWarData;
			public bool isClearWithNoRetry;
			public bool shareIrc;
			public string rewardItemMessage = string.Empty;
			public int[] staminaSpendRewardList;
			public string staminaSpendRewardMessage = string.Empty;
			public int staminaSpend;
			public bool supremeEvolved;
			public int supremeEvolveMonsterId;
			public int supremeEvolvedCardId;
			public CompleteBonus completeBonus;
			public int endWave;
			public FloorScoreSystem scoreInfo;
			public SinglePlayerPVEFloorCompleteData singlePlayerPVE;
			public int totalScore;
			public string scoreReachMessage = string.Empty;
			public int hpRemain;
			public int rewardPoint;
			public bool notRanked;
			public int rewardPointGain;
			public bool isGradeLvUp;
			public int gameplayTime;
			public int[] rewardStackableMonsters;
			public int[] staminaSpendRewardStackableMonsters;
			public int subLevelExpGain;
			public int subLevelExpBonus;
			public int subLevelUp;
			public int battleScore;
			/// <summary>
			/// Starts at -1 rather than 0, so an absent key stays distinct from an index of zero.
			/// </summary>
			public int evolveIndex = -1;
			public string[] groupScore;
			public GuildWarfareComplete guildWarfare;
			public PartyGroupList[] partyGpList;
			public BuDoFloorInfo[] budoFloorInfo;
			public bool seal10RewardUnlock;
			public int[] floorEnterMonsterIds;
		}
	}

	/// <summary>
	/// Score breakdown reached through Data.scoreInfo; the parts and totalScore arrive as separate
	/// fields, and nothing here sums them.
	/// </summary>
	public class FloorScoreSystem : BaseJson
	{
		public int roundScore;
		public int timeScore;
		public int damageScore;
		public int comboScore;
		public int totalScore;
		public int scoreGrade;
		public int bonusScore;
		public string shareImgUrl = string.Empty;
	}


}
