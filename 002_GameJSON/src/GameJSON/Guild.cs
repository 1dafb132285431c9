namespace GameJSON
{
    /// <summary>
    /// A guild as the server sends it (in the user's data, guild lists and searches).
    /// </summary>
    public class Guild
    {
        public int guildId;
        public int totalRequests;
        // The shared world guild every user without a guild of its own is in.
        public bool isWorldGuild;
        public GuildWarfareUser warfareUser;
        // When the guild's warfare runs (server seconds; -1: none scheduled).
        public int warfareStartTime = -1;
        public int warfareEndTime = -1;
        public string name = string.Empty;
        public int level = 1;
        public int exp;
        public int coins;
        public int totalMembers;
        public string announcement = string.Empty;
        // The announcement the leader fixes on top.
        public string fixAnnouncement = string.Empty;
        public string description = string.Empty;
        public int leaderUid;
        public int creatorUid;
        public int[] committeeUids;
        // null while the guild has no power committee.
        public int[] powerCommitteeUids;
        // When the signed-in user joined (server seconds).
        public int joinTime;
        // The red rewards the leader sends and members claim; redRewardCount: the ones the user claimed.
        public GuildRedRewardInfo redReward;
        public int redRewardCount;
    }
}
