using System.Collections.Generic;

namespace MPGame
{
    /// <summary>
    /// What the floor-enter request of a multiplayer game sends about the room: one entry per
    /// player in each list, in the same order (uid, token, team, helper).
    /// </summary>
    public class MultiplayBaseOption
    {
        public int gameId;
        public GameMode gameMode;
        public TeamMode teamMode;
        public StaminaOption staminaOption;
        public int maxPlayers;
        public int numPlayers;
        public string roomName = string.Empty;
        public int roomOwnerUids;

        public List<int> playerUids = new List<int>();
        public List<string> playerTokens = new List<string>();
        public List<Team> playerTeams = new List<Team>();
        public List<Helper> playerHelpers = new List<Helper>();
    }
}
