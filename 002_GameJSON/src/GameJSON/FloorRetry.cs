/*
 * FloorRetry adds only an ArenaUser to BaseJson and has no Data payload.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class FloorRetry : BaseJson
    {
        public ArenaUser arenaUser;
    }
}
