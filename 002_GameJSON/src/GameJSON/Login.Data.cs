namespace GameJSON
{
    /// <summary>
    /// The login reply's data: the user's progress lists and the account limits; the session is
    /// in the reply's user (User.session).
    /// </summary>
    public partial class Login
    {
        public partial class Data
        {
            public int[] completedStageIds;
            public int[] unlockedStageIds;
            public int[] completedFloorIds;
            public int[] playedFloorIds;
            public int[] lockedFloorIds;
            public int[] collectedMonsterIds;
            public int[] appearedMonsterIds;
            // The profile backgrounds the user has collected (their 1-based ids).
            public int[] collectedWallpaper;
            public string[] guildMembers;
            public Limitations limitations;
            public string dailyMessage;
            // the budo tournament's state (BudoBattleManager.SetBudoLoginInfo); the key's name is chosen: no first-commit
            // reader names it
            public BudoLoginData budoBattle;
            // the party event's times and the user's party group (Game.SetPartyModeBasic); the key's name is chosen
            public PartyModeBasic partyMode;
        }
    }
}
