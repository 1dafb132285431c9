namespace GameJSON
{
    /// <summary>
    /// Every value, numbers included, is a string; parse before arithmetic.
    /// </summary>
    public class GuildLevel
    {
        public string level;
        public string maxMembers;
        public string maxCoins;
        public string maxExp;
        public string maxIcons;
        public string upgradeCoins;
        public string upgradeDiamonds;
        public string upgradeMembers;
        public string userExpBonus;
        public string userCoinBonus;
        public string userMergeBonus; 
        // the helpers the guild may rent (Guild.GuildLevelSettings.rentHelperMax); the name is chosen: no first-commit
        // reader names the level's key
        public string rentHelperMax;
    }
}
