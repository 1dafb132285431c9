// Stands in for the game's server: its budo battle calls (a piece of LocalGameServer).
//   *    /api/floor/budobattle/helpers {"respond":1,"user":{...},"data":{"alluserList":[..]}} - the players offered as
//                                      helpers on a budo floor: the data set's "helpers" lines (LocalGameServer.Floor.cs)
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object BudoReply(string path, Dictionary<string, object> user)
		{
			if (path != "api/floor/budobattle/helpers") return null;
			string[] helpers;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "alluserList", _data.TryGetValue("helpers", out helpers) ? helpers : new string[0] } } },
			};
		}
	}
}
