/*
 * GuildData declares no fields; its only member is an empty public parameterless constructor.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class GuildData
    {
        public GuildData(){
        }


    }
}
