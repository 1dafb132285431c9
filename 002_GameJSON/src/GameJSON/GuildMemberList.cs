/*
 * GuildMemberList's Data holds a string user list plus lastlogin and lastFinishGame integer
 * arrays, without the BaseData fields.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class GuildMemberList : BaseJson
    {
        public Data data;

        public class Data
        {
            public string[] alluserList;
            public int[] lastlogin;
            public int[] lastFinishGame;
        }
    }
}
