/*
 * GuildSearch's Data wraps a single Guild, without the BaseData fields.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace GameJSON
{
    public class GuildSearch : BaseJson
    {
        public Data data;

        public class Data
        {
            public Guild guild;
        }
    }
}
