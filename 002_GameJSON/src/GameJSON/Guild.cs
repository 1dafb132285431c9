namespace GameJSON
{
    /// <summary>
    /// A guild as the server sends it (in the user's data, guild lists and searches).
    /// </summary>
    public class Guild
    {
        public int guildId;
        public int totalRequests;
        public GuildWarfareUser warfareUser;
    }
}
