/*
 * GuildChat's Data gives a host, a port, a channel and a string array of all users; it does not
 * derive from BaseData.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class GuildChat : BaseJson
    {
        public Data data;

        public class Data
        {
            public string host;
            public int port;
            public string channel;
            public string[] alluserList;
        }
    }
}
