// Stands in for the game's server: guilds to join (a piece of LocalGameServer). The guilds are the data set's
// "guilds" lines (a guild id first, LocalGameServer.GuildInfo.cs); each takes every join request at once: the user becomes its member (the user's
// "guildId" and "guild" {"guildId":..}).
//   *    /api/guild/list          {"respond":1,"user":{..},"data":{"guilds":[{"guildId":..,"name":..,"description":..,"totalMembers":..,"totalRequests":0},..]}}
//   *    /api/guild/request/send  the posted "guildId" joined: {"respond":1,"user":{..}}; respond 0 for a guild not served
//   *    /api/guild/member/list   {"respond":1,"user":{..},"data":{"alluserList":[..]}} - the members of the user's guild
//                                 in the helper line form of the "helpers" lines (LocalGameServer.Floor.cs): the user
//                                 with its guild helper card (LocalGameServer.Helper.cs), then the data set's
//                                 "guildMembers" lines
//   *    /api/guild/leave         the user leaves its guild for the world guild, which every user without a guild is in
//                                 (the data set's "worldGuild" line, its id; the guild {"guildId":..,"isWorldGuild":true}),
//                                 from which it joins again; the config gives no leaver's penalty, so none is kept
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
					guilds.Add(new Dictionary<string, object>() { { "guildId", GuildLineId(line) }, { "name", Guild(GuildLineId(line)).Name },
						{ "description", Guild(GuildLineId(line)).Description }, { "totalMembers", GuildMemberUids(GuildLineId(line)).Count }, { "totalRequests", 0 } });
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
				members.Add(HelperLine(user, "guildHelperCardId"));
				string[] others;
				if (_data.TryGetValue("guildMembers", out others)) members.AddRange(others);
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "alluserList", members } } },
				};
			}
			if (path == "api/guild/leave")
			{
				string[] world;
				if (!_data.TryGetValue("worldGuild", out world) || world.Length == 0) return null;
				if (user.ContainsKey("guildId")) GuildLeaderLeaves(_Int(user, "uid"), _Int(user, "guildId"));
				user["guildId"] = int.Parse(world[0]);
				user["guild"] = new Dictionary<string, object>() { { "guildId", int.Parse(world[0]) }, { "isWorldGuild", true } };
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
				};
			}
			if (path != "api/guild/request/send") return null;
			string guildId;
			if (!param.TryGetValue("guildId", out guildId) || !System.Array.Exists(lines, line => line.Split('|')[0] == guildId))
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
