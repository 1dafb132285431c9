using System.Collections.Generic;

namespace MPGame
{
    /// <summary>
    /// What the floor-complete request of a multiplayer game sends: the room, and each player's
    /// result from their last state message, one entry per player in each list, in the same order.
    /// </summary>
    public class MultiplayCompleteOption
    {
        public int gameId;
        public GameMode gameMode;
        public TeamMode teamMode;
        public StaminaOption staminaOption;
        public HandicapMode handicapMode;
        public int maxPlayers;
        public int numPlayers;
        public string roomName = string.Empty;
        public int roomOwnerUids;
        public bool isGiveUp;
        public bool offlineMode;

        public List<int> playerUids = new List<int>();
        public List<string> playerTokens = new List<string>();
        public List<float> playerCompleteTimeInSeconds = new List<float>();
        public List<long> playerMaxDamage = new List<long>();
        public List<int> playerMoveGemRounds = new List<int>();
        public List<float> playerProgresses = new List<float>();
        public List<float> playerAverageCombo = new List<float>();
        public List<float> playerRealTimeInSeconds = new List<float>();
        public List<int> playerTimeFlags = new List<int>();
        public List<HandicapMode> playerHandicapModes = new List<HandicapMode>();
        public List<Team> playerTeams = new List<Team>();
        public List<Helper> playerHelpers = new List<Helper>();
    }
}
