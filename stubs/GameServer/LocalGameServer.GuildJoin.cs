// Stands in for the game's server: guilds to join (a piece of LocalGameServer). The guilds are the data set's
// "guilds" lines (a guild id each); each takes every join request at once: the user becomes its member (the user's
// "guildId" and "guild" {"guildId":..}).
//   *    /api/guild/list          {"respond":1,"user":{..},"data":{"guilds":[{"guildId":..,"totalRequests":0},..]}}
//   *    /api/guild/request/send  the posted "guildId" joined: {"respond":1,"user":{..}}; respond 0 for a guild not served
//   *    /api/guild/member/list   {"respond":1,"user":{..},"data":{"alluserList":[..]}} - the members of the user's guild
//                                 in the helper line form of the "helpers" lines (LocalGameServer.Floor.cs): the user
//                                 with its helper card, then the data set's "guildMembers" lines
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object GuildJoinReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			string[] lines;
			if (!_data.TryGetValue("guilds", out lines)) lines = new string[0];
			if (path == "api/guild/list")
			{
				List<object> guilds = new List<object>();
				foreach (string line in lines)
				{
					guilds.Add(new Dictionary<string, object>() { { "guildId", int.Parse(line) }, { "totalRequests", 0 } });
				}
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "guilds", guilds } } },
				};
			}
			if (path == "api/guild/member/list")
			{
				List<string> members = new List<string>();
				object helperCardId;
				string card = "0|0|0|1|1|0";
				foreach (string line in _cards[(int)user["uid"]])
					if (user.TryGetValue("helperCardId", out helperCardId) && line.Split('|')[0] == helperCardId.ToString()) card = line;
				string[] c = card.Split('|');
				members.Add(user["uid"] + "|" + user["name"] + "|0|" + user["level"] + "|0|50|0|" + c[0] + "|1|" + c[1] + "|" + c[3] + "|" + c[4] + "|0");
				string[] others;
				if (_data.TryGetValue("guildMembers", out others)) members.AddRange(others);
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "alluserList", members } } },
				};
			}
			if (path != "api/guild/request/send") return null;
			string guildId;
			if (!param.TryGetValue("guildId", out guildId) || System.Array.IndexOf(lines, guildId) < 0)
			{
				return new Dictionary<string, object>() { { "respond", 0 } };
			}
			user["guildId"] = int.Parse(guildId);
			user["guild"] = new Dictionary<string, object>() { { "guildId", int.Parse(guildId) } };
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
			};
		}
	}
}
