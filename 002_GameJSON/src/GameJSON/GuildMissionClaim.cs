/*
 * GuildMissionClaim's Data carries the same three integer arrays as CheckinRedeem.Data, but
 * without the BaseData fields.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class GuildMissionClaim : BaseJson
    {
        public Data data;

        public class Data
        {
            public int[] cardIds;
            public int[] stackableMonsterIds;
            public int[] extraStackableMonsterId;
        }
    }
}
