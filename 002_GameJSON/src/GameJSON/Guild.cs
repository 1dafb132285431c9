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
    }
}
