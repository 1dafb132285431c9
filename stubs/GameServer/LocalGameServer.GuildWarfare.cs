// Stands in for the game's server: its guild warfare (a piece of LocalGameServer). The war is the data set's
// "guildWarfare" line "displayName|group|announcement|hours" (the group the server's guild fights in: 1 blue, 2 red,
// 3 green; the war runs each day from 00:00 UTC for that many hours) and its "guildWarfareFloors" lines, the map's
// floors in map order "floorId|0|ownerGroup" (the first ten neutral, then five for each group's land; no client code
// reads the middle field). No battle is kept: scores are none and the user's battle time is 0 (not paid for: the map
// asks for the multiplay stamina first, which this server does not give; guild/warfare/selectMode has no reply of its own).
//   *    /api/guild/warfare/login     {"respond":1,"user":{..,"guild":{..}},"data":{"warfareDetail":{"displayName",
//                                      "floorList"}}} - the user's guild gets the war's times and the user's side in it
//                                      ("warfareStartTime", "warfareEndTime", "warfareUser": its group, the group's rank
//                                      by floors held), kept with the user
//   *    /api/guild/warfare/info      the same user, {"data":{"alluserList":[..],"announcement":..}}: the guild's members
//                                      as guild/member/list gives them (LocalGameServer.GuildJoin.cs)
//   *    /api/guild/warfare/floorInfo {"respond":1,"user":{..},"data":{"floorInfo":[{"floorId":..,"scoreInfo":[]},..],
//                                      "floorList":[..]}} - the floors of the land of the group posted ("gpId"; 0 neutral)
//   *    /api/guild/warfare/helpers   {"respond":1,"user":{..},"data":{"alluserList":[..]}} - the data set's "helpers" lines
// A user of no guild, or a server with no war, is refused (respond 0).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object GuildWarfareReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			if (!path.StartsWith("api/guild/warfare/")) return null;
			string[] war, floors, helpers;
			object guildId;
			if (!_data.TryGetValue("guildWarfare", out war) || war.Length == 0 || !user.TryGetValue("guildId", out guildId) || Convert.ToInt32(guildId) == 0)
				return new Dictionary<string, object>() { { "respond", 0 } };
			if (!_data.TryGetValue("guildWarfareFloors", out floors)) floors = new string[0];
			string[] line = war[0].Split('|');
			Dictionary<string, object> data = new Dictionary<string, object>();
			if (path == "api/guild/warfare/login" || path == "api/guild/warfare/info")
			{
				int group = int.Parse(line[1]);
				int[] held = new int[4];   // the floors each group holds
				foreach (string floor in floors) held[int.Parse(floor.Split('|')[2])]++;
				int rank = 1;
				for (int g = 1; g <= 3; g++) if (held[g] > held[group]) rank++;
				int start = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400);
				user["guild"] = new Dictionary<string, object>() {
					{ "guildId", guildId }, { "warfareStartTime", start }, { "warfareEndTime", start + int.Parse(line[3]) * 3600 },
					{ "warfareUser", new Dictionary<string, object>() { { "userGroup", group }, { "guildRank", rank },
						{ "raidFloorIds", new int[0] }, { "limitedAttackMonsters", new int[0] } } } };
				if (path == "api/guild/warfare/login")
					data["warfareDetail"] = new Dictionary<string, object>() { { "displayName", line[0] }, { "floorList", floors } };
				else
				{
					data["alluserList"] = ((Dictionary<string, object>)((Dictionary<string, object>)GuildJoinReply("api/guild/member/list", param, user))["data"])["alluserList"];
					data["announcement"] = line[2];
				}
			}
			else if (path == "api/guild/warfare/floorInfo")
			{
				string gp;
				int groupId = param.TryGetValue("gpId", out gp) ? int.Parse(gp) : 0;
				int first = groupId <= 0 ? 0 : 10 + (groupId - 1) * 5;
				List<object> infos = new List<object>();
				List<string> list = new List<string>();
				for (int i = first; i < first + (groupId <= 0 ? 10 : 5) && i < floors.Length; i++)
				{
					list.Add(floors[i]);
					infos.Add(new Dictionary<string, object>() { { "floorId", int.Parse(floors[i].Split('|')[0]) }, { "scoreInfo", new string[0] } });
				}
				data["floorInfo"] = infos;
				data["floorList"] = list;
			}
			else if (path == "api/guild/warfare/helpers")
				data["alluserList"] = _data.TryGetValue("helpers", out helpers) ? helpers : new string[0];
			else return null;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", data },
			};
		}
	}
}
