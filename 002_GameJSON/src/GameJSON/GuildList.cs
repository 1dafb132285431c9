/*
 * GuildList's Data wraps an array of Guild objects and does not extend BaseData.
 */
namespace GameJSON
{
    public class GuildList : BaseJson
    {
        public Data data;

        public class Data
        {
            public Guild[] guilds;
        }
    }
}
