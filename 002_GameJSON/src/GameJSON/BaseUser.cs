namespace GameJSON
{
    /// <summary>
    /// User fields shared by the signed-in user and by other players (helpers, friends); the
    /// runtime BaseUser copies them in SetInfo.
    /// </summary>
    public class BaseUser
    {
        public int uid;
        public string name;
        public string locale;
        public int level;
        public int attribute;
        public int lastLogin;
        public int totalFriends;
        public int friendsCapacity;
        public int guildAllowedJoin;
        public bool enableChat;
        public int banned;
        public int guildId;
        public Guild guild;
        public bool checkupRecommendBadge;
        public GuaranteeDraw[] guaranteeDraw;
    }
}
