/*
 * Guild mission data. GuildMission holds one mission's type, progress, coin reward and floor
 * limits. GuildSharedMission holds current, global and non-root scores with a time window.
 * GuildMissionList wraps a MissionList, which groups a mission key, a time window, the reward
 * state and the GuildMission array. None of the Data classes here derive from BaseData.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class GuildMission
    {
        public int missionId;
        public string title;
        public int type;
        public string typeValue;
        /// <summary>
        /// With the default of 1, a mission whose total was never set reads as currentProgress out
        /// of 1 rather than out of 0.
        /// </summary>
        public int totalProgress = 1;
        public int currentProgress;
        public bool achieved;
        public int coin;
        public int guildKey;
        public bool isHidden;
        /// <summary>
        /// floorLimits and floorLimitation are both strings. FloorEnter.Data also has a
        /// floorLimitation string.
        /// </summary>
        public string floorLimits;
        public string floorLimitation;
    }

    public partial class GuildSharedMission
    {
        public string title;
        public string message;
        public int currentScores;
        public int globalScores;
        public int startTime;
        public int endTime;
        public int nonRootScores;
    }

    /// <summary>
    /// GuildMissionList's Data holds one MissionList under the name guildMission, not an array.
    /// </summary>
    public class GuildMissionList : BaseJson
    {
        public Data data;

        public class Data
        {
            public MissionList guildMission;
        }

        /// <summary>
        /// missionKey is empty by default, and rewardMonstersIds and guildMissions stay null until
        /// something assigns them.
        /// </summary>
        public class MissionList
        {
            public string missionKey = string.Empty;
            public int startTime;
            public int endTime;
            public bool rewardAvailable;
            public int[] rewardMonstersIds;
            public GuildMission[] guildMissions;
        }
    }
}
