/*
 * Party mode data. PartyModeInfo's Data lists party groups, activity history and top lists, with
 * scoring values that default to 1000 for the wave base, 100 for the wave penalty and 300 for
 * retrieve. partyId defaults to -1 and the strings default to empty. activityHistory and
 * activityGpTopList are string arrays, not arrays of the ActivityHistory and ActivityGpTopList
 * classes declared below.
 */
using Newtonsoft.Json;

namespace GameJSON
{
	public class PartyModeInfo : BaseJson
	{
		public Data data;

		public class Data
		{
			public PartyGroupList[] partyGpList;
			public int activityUpdateTime;
			public int activityHistoryUpdateTime;
			public string[] activityHistory;
			public string[] activityGpTopList;
			public int totalCount;
			public int waveBaseScore = 1000;
			public int wavePenaltyScore = 100;
			public int retrieveScore = 300;
			public string imgUrl = string.Empty;
			public string activityRecordMsg = string.Empty;
			public string activityMsg = string.Empty;
			public int partyId = -1;
		}
	}

	/// <summary>
	/// PartyGroupList describes one group: score, valid and total counts, bonus, completed monster
	/// ids held as a single string, and a gpId that defaults to -1.
	/// </summary>
	public class PartyGroupList
	{
		public int score;
		public int validCount;
		public int totalCount;
		public int bonus;
        public string completedMonsterIds = string.Empty;
        public int gpId = -1;
	}

	/// <summary>
	/// ActivityHistory pairs a floor id with a score.
	/// </summary>
	public class ActivityHistory
	{
		public int floorId;
		public int score;
	}

	/// <summary>
	/// ActivityGpTopList is one top-list row: user name, group id (-1 by default), score and stage
	/// complete count.
	/// </summary>
	public class ActivityGpTopList
	{
		public string userName = string.Empty;
		public int partyGpId = -1;
		public int score;
		public int stageCompleteCount;
	}
}
