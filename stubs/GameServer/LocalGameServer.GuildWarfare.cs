// Stands in for the game's server: its guild warfare (a piece of LocalGameServer). The war is the data set's
// "guildWarfare" line "displayName|group|announcement|hours|attackWavePoint|defenseBaseScore" (the group the server's
// guild fights in: 1 blue, 2 red, 3 green; the war runs each day from 00:00 UTC for that many hours; the points a wave
// won in another group's land is worth, and the score a floor of the group's own land held is worth), its
// "guildWarfareFloors" lines, the map's floors in map order "floorId|0|ownerGroup" (the first ten neutral, then five
// for each group's land; no client code reads the middle field), and its "guildWarfareGroups" lines "group|score", the
// other guilds' scores so far. A user's group score is that score and every battle score this server's users won.
// The stand-in's own rule for the stamina (the client's own figures: the map's dialog offers 1 stamina for 30 minutes
// of battle, 2 for 30 minutes and 15 of bonus time): the user pays "staminaCount" of its multiplay stamina and its
// battle end (and bonus end) are kept with it; a user with less stamina is refused (respond 0).
//   *    /api/guild/warfare/login      {"respond":1,"user":{..,"guild":{..}},"data":{"warfareDetail":{"displayName",
//                                       "floorList", the stamina costs and times}}} - the user's guild gets the war's
//                                       times and the user's side in it ("warfareStartTime", "warfareEndTime",
//                                       "warfareUser": its group, the group's rank by floors held and score, the user's
//                                       battle and bonus end, its own score, the wave and defense points), kept with
//                                       the user
//   *    /api/guild/warfare/info       the same user, {"data":{"alluserList":[..],"announcement":..}}: the guild's members
//                                       as guild/member/list gives them (LocalGameServer.GuildJoin.cs)
//   *    /api/guild/warfare/floorInfo  {"respond":1,"user":{..},"data":{"floorInfo":[{"floorId":..,"scoreInfo":[]},..],
//                                       "floorList":[..]}} - the floors of the land of the group posted ("gpId"; 0 neutral)
//   *    /api/guild/warfare/helpers    {"respond":1,"user":{..},"data":{"alluserList":[..]}} - the data set's "helpers" lines
//   *    /api/guild/warfare/selectMode the stamina paid ("staminaCount"): {"respond":1,"user":{..}}
//   *    /api/guild/warfare/enter      the floor's waves, as floor/enter gives them (LocalGameServer.Floor.cs)
// floor/complete of a war floor (LocalGameServer.Complete.cs) also carries the battle's score ("guildWarfare":
// {"battleScore","groupScore":["group|score",..]}): a floor of another group's land (or neutral) its waves times the
// wave points, one of the user's own land the defense score.
// A user of no guild, or a server with no war, is refused (respond 0).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		// the stamina the map's two choices cost, and the battle and bonus time each gives (seconds)
		const int WarfareNormalCost = 1, WarfareBonusCost = 2, WarfareNormalTime = 1800, WarfareBonusTime = 900;

		object GuildWarfareReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			if (!path.StartsWith("api/guild/warfare/")) return null;
			string[] war, floors, helpers;
			object guildId;
			if (!_data.TryGetValue("guildWarfare", out war) || war.Length == 0 || !user.TryGetValue("guildId", out guildId) || Convert.ToInt32(guildId) == 0)
				return new Dictionary<string, object>() { { "respond", 0 } };
			if (!_data.TryGetValue("guildWarfareFloors", out floors)) floors = new string[0];
			string[] line = war[0].Split('|');
			int group = int.Parse(line[1]);
			int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Dictionary<string, object> data = new Dictionary<string, object>();
			if (path == "api/guild/warfare/selectMode")
			{
				string count;
				int staminaCount = param.TryGetValue("staminaCount", out count) ? int.Parse(count) : WarfareNormalCost;
				if (_Int(user, "currentMultiplayStamina") < staminaCount) return new Dictionary<string, object>() { { "respond", 0 } };
				user["currentMultiplayStamina"] = _Int(user, "currentMultiplayStamina") - staminaCount;
				user["warfareBattleEndTime"] = now + WarfareNormalTime;
				user["warfareStaminaUseTime"] = now;
				if (staminaCount >= WarfareBonusCost) user["warfareBonusEndTime"] = now + WarfareBonusTime;
			}
			else if (path == "api/guild/warfare/enter")
			{
				string floorId;
				param.TryGetValue("floorId", out floorId);
				if (Array.FindIndex(floors, f => f.Split('|')[0] == floorId) < 0) return new Dictionary<string, object>() { { "respond", 0 } };
				return FloorReply("api/floor/enter", param, user);
			}
			user["guild"] = _WarfareGuild(user, guildId, line, floors, now);
			if (path == "api/guild/warfare/login")
				data["warfareDetail"] = new Dictionary<string, object>() { { "displayName", line[0] }, { "floorList", floors },
					{ "staminaNormalCost", WarfareNormalCost }, { "staminaBonusCost", WarfareBonusCost },
					{ "staminaNormalTime", WarfareNormalTime }, { "staminaBonusTime", WarfareBonusTime } };
			else if (path == "api/guild/warfare/info")
			{
				data["alluserList"] = ((Dictionary<string, object>)((Dictionary<string, object>)GuildJoinReply("api/guild/member/list", param, user))["data"])["alluserList"];
				data["announcement"] = line[2];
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
			else if (path != "api/guild/warfare/selectMode") return null;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", data },
			};
		}

		/// <summary>
		/// floor/complete of a war floor: the battle's score added to the user's, the user's side after it; the reply's
		/// "guildWarfare" part (null: no war floor).
		/// </summary>
		Dictionary<string, object> WarfareComplete(string floorId, Dictionary<string, object> user)
		{
			string[] war, floors;
			object guildId;
			if (!_data.TryGetValue("guildWarfare", out war) || war.Length == 0 || !_data.TryGetValue("guildWarfareFloors", out floors)
				|| !user.TryGetValue("guildId", out guildId) || Convert.ToInt32(guildId) == 0) return null;
			int index = Array.FindIndex(floors, f => f.Split('|')[0] == floorId);
			if (index < 0) return null;
			string[] line = war[0].Split('|');
			int group = int.Parse(line[1]);
			// the user's own land: defense; the others' (and the neutral floors): offense, by the waves won
			int score = index >= 10 + (group - 1) * 5 && index < 15 + (group - 1) * 5 ? int.Parse(line[5])
				: int.Parse(line[4]) * int.Parse(_Lines("floors", floorId)[0][5]);
			user["warfareScore"] = _Int(user, "warfareScore") + score;
			user["guild"] = _WarfareGuild(user, guildId, line, floors, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			return new Dictionary<string, object>() { { "battleScore", score }, { "groupScore", _WarfareGroupScores(group) } };
		}

		/// <summary>The user's guild with the war's times and the user's side in it ("warfareUser").</summary>
		Dictionary<string, object> _WarfareGuild(Dictionary<string, object> user, object guildId, string[] line, string[] floors, int now)
		{
			int group = int.Parse(line[1]);
			int[] held = new int[4];   // the floors each group holds
			foreach (string floor in floors) held[int.Parse(floor.Split('|')[2])]++;
			int rank = 1;
			for (int g = 1; g <= 3; g++) if (held[g] > held[group]) rank++;
			int start = now / 86400 * 86400;
			int bonusEnd = _Int(user, "warfareBonusEndTime");
			return new Dictionary<string, object>() {
				{ "guildId", guildId }, { "warfareStartTime", start }, { "warfareEndTime", start + int.Parse(line[3]) * 3600 },
				{ "warfareUser", new Dictionary<string, object>() { { "userGroup", group }, { "guildRank", rank },
					{ "guildScore", int.Parse(_WarfareGroupScores(group)[group - 1].Split('|')[1]) }, { "selfScore", _Int(user, "warfareScore") },
					{ "battleEndTime", _Int(user, "warfareBattleEndTime") }, { "bonusEndTime", bonusEnd }, { "inBonusMode", bonusEnd > now },
					{ "lastStaminaUseTime", user.ContainsKey("warfareStaminaUseTime") ? _Int(user, "warfareStaminaUseTime") : -1 },
					{ "attackWavePoint", int.Parse(line[4]) }, { "defenseBaseScore", int.Parse(line[5]) },
					{ "raidFloorIds", new int[0] }, { "limitedAttackMonsters", new int[0] } } } };
		}

		/// <summary>"group|score" of groups 1 to 3: the data set's scores, the server's group with its users' battle scores.</summary>
		string[] _WarfareGroupScores(int group)
		{
			int[] scores = new int[4];
			string[] lines;
			if (_data.TryGetValue("guildWarfareGroups", out lines))
				foreach (string entry in lines) scores[int.Parse(entry.Split('|')[0])] += int.Parse(entry.Split('|')[1]);
			foreach (Dictionary<string, object> each in _users.Values) if (_Int(each, "guildId") != 0) scores[group] += _Int(each, "warfareScore");
			return new[] { "1|" + scores[1], "2|" + scores[2], "3|" + scores[3] };
		}

		static int _Int(Dictionary<string, object> user, string key)
		{
			object value;
			return user.TryGetValue(key, out value) ? Convert.ToInt32(value) : 0;
		}
	}
}
