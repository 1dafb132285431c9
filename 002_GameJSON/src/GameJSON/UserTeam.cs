/*
 * UserTeam's Data adds one field to BaseData: an array of Team objects.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class UserTeam : BaseJson
    {
        public Data data;

        public class Data : BaseData
        {
            public Team[] teams;
        }
    }
}
