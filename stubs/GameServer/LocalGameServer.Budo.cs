// Stands in for the game's server: its budo battle calls (a piece of LocalGameServer). The tournament is the data set's
// "budo" line ("rewardEnable|battleEnable|started|imgUrl|message", flags 1/0; no line: no tournament), its bracket the
// "budoFloors" lines ("id|floorId|displayName|winCount": the bracket slot, from 1, and one of the "floors" lines).
//        /api/user/login's data "budoBattle" {"rewardEnable":..,"battleEnable":..,"started":..,"imgUrl":..,"message":..}
//   *    /api/floor/budobattle         {"respond":1,"user":{...},"data":{"enable":..,"score":0,"announcementMessage":..,
//                                      "floorEnterMonsterIds":[],"budoFloorInfo":[..]}} - the user's own slot (id 0, no
//                                      floor, no name given yet, no win), then the "budoFloors" lines
//   *    /api/floor/budobattle/helpers {"respond":1,"user":{...},"data":{"alluserList":[..]}} - the players offered as
//                                      helpers on a budo floor: the data set's "helpers" lines (LocalGameServer.Floor.cs)
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object BudoReply(string path, Dictionary<string, object> user)
		{
			if (path == "api/floor/budobattle")
			{
				string[] budo = _data.TryGetValue("budo", out budo) && budo.Length > 0 ? budo[0].Split('|') : new[] { "0", "0", "0", "", "" };
				List<object> bracket = new List<object>() { new Dictionary<string, object>() { { "id", 0 }, { "floorId", -1 }, { "displayName", string.Empty }, { "winCount", 0 } } };
				string[] floors;
				foreach (string line in _data.TryGetValue("budoFloors", out floors) ? floors : new string[0])
				{
					string[] f = line.Split('|');
					bracket.Add(new Dictionary<string, object>() { { "id", int.Parse(f[0]) }, { "floorId", int.Parse(f[1]) }, { "displayName", f[2] }, { "winCount", int.Parse(f[3]) } });
				}
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "enable", budo[1] == "1" }, { "score", 0 }, { "announcementMessage", budo[4] },
						{ "floorEnterMonsterIds", new int[0] }, { "budoFloorInfo", bracket } } },
				};
			}
			if (path != "api/floor/budobattle/helpers") return null;
			string[] helpers;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "alluserList", _data.TryGetValue("helpers", out helpers) ? helpers : new string[0] } } },
			};
		}

		// the login's budo tournament state, from the "budo" line (none: null)
		object BudoLogin()
		{
			string[] budo;
			if (!_data.TryGetValue("budo", out budo) || budo.Length == 0) return null;
			string[] f = budo[0].Split('|');
			return new Dictionary<string, object>() { { "rewardEnable", f[0] == "1" }, { "battleEnable", f[1] == "1" }, { "started", f[2] == "1" },
				{ "imgUrl", f[3] }, { "message", f[4] } };
		}
	}
}
