namespace GameJSON
{
    /// <summary>
    /// A data download's reply ("&lt;server&gt;/tosapi/&lt;table&gt;"): the table's lines under its
    /// name. monsters and inventoryMove are declared with the class.
    /// </summary>
    public partial class GameData
    {
        public partial class Data
        {
            public string[] normalSkills;
            public string[] refineSkills;
            public string[] combineSkills;
            public string[] teamSkills;
            public string[] specialEventSkills;
            public string[] zones;
            public string[] stories;
            public string[] stages;
            public string[] floors;
            public string[] worlds;
            public string[] dragonList;
            public string[] monsterSkins;
            public string[] runeEssenceGenus;
            public MultiplayRankFloor[] multiplayRankFloors;
            public GuildLevel[] guildLevels;
        }
    }
}
