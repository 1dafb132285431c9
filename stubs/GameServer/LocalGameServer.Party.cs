// Stands in for the game's server: its party event (a piece of LocalGameServer). The event is the data set's "party" line
// "partyId|hours|waveBaseScore|wavePenaltyScore|retrieveScore|activityMsg" (it runs each day from 00:00 UTC for that
// many hours; its floors are open at once) and its "partyGroups" lines "gpId|score|validCount|totalCount|bonus|
// completedMonsterIds" (the groups' scores as the event starts, the bonus a percentage). A user is in group
// (uid - 1) % groups + 1; each wave score a user reports is kept with the user ("partyHistory": "floorId|score" of each
// floor, comma-separated) and counts to its group's score.
//        /api/user/login's data "partyMode"  {"enable":1,"partyGpId":..,"startTime":..,"endTime":..,"battleStartTime":..,
//                                            "battleEndTime":..} (no "party" line: none)
//   *    /api/floor/party/info     {"respond":1,"user":{..},"data":{"partyId":..,"partyGpList":[{"gpId","score","validCount",
//                                  "totalCount","bonus","completedMonsterIds"},..],"waveBaseScore":..,"wavePenaltyScore":..,
//                                  "retrieveScore":..,"activityMsg":..,"activityUpdateTime":..,"activityHistory":["floorId|score",..],
//                                  "activityGpTopList":["gpId|name|floors|score",..] (each group's best player),..}}
//   *    /api/floor/party/wave     the same, after the posted "waveScore" of "floorId" is kept for the user (and so its group)
//   *    /api/floor/party/refresh  the same
// No event: respond 0.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object PartyReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			if (path != "api/floor/party/info" && path != "api/floor/party/wave" && path != "api/floor/party/refresh") return null;
			string[] party;
			if (!_data.TryGetValue("party", out party) || party.Length == 0) return new Dictionary<string, object>() { { "respond", 0 } };
			string[] line = party[0].Split('|');
			if (path == "api/floor/party/wave")
			{
				// the user's score of the floor, "floorId|score" a floor
				Dictionary<string, int> history = PartyHistory(user);
				string floorId = param["floorId"];
				history[floorId] = (history.TryGetValue(floorId, out int score) ? score : 0) + int.Parse(param["waveScore"]);
				List<string> kept = new List<string>();
				foreach (KeyValuePair<string, int> each in history) kept.Add(each.Key + "|" + each.Value);
				user["partyHistory"] = string.Join(",", kept);
				user["partyUpdateTime"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			}
			// the groups: their starting scores, and every user's scores added to the user's group
			string[] groupLines;
			if (!_data.TryGetValue("partyGroups", out groupLines)) groupLines = new string[0];
			int[] scores = new int[groupLines.Length];
			string[] best = new string[groupLines.Length];
			int[] bestScore = new int[groupLines.Length];
			int updated = PartyStart();
			for (int g = 0; g < groupLines.Length; g++) scores[g] = int.Parse(groupLines[g].Split('|')[1]);
			foreach (KeyValuePair<int, Dictionary<string, object>> each in _users)
			{
				Dictionary<string, int> history = PartyHistory(each.Value);
				if (history.Count == 0 || groupLines.Length == 0) continue;
				int g = PartyGroup(each.Key) - 1, total = 0;
				foreach (int score in history.Values) total += score;
				scores[g] += total;
				if (best[g] == null || total > bestScore[g])
				{
					best[g] = g + 1 + "|" + each.Value["name"] + "|" + history.Count + "|" + total;
					bestScore[g] = total;
				}
				if (each.Value.TryGetValue("partyUpdateTime", out object time)) updated = Math.Max(updated, Convert.ToInt32(time));
			}
			List<object> groups = new List<object>();
			List<string> top = new List<string>();
			for (int g = 0; g < groupLines.Length; g++)
			{
				string[] f = groupLines[g].Split('|');
				groups.Add(new Dictionary<string, object>() { { "gpId", int.Parse(f[0]) }, { "score", scores[g] }, { "validCount", int.Parse(f[2]) },
					{ "totalCount", int.Parse(f[3]) }, { "bonus", int.Parse(f[4]) }, { "completedMonsterIds", f.Length > 5 ? f[5] : string.Empty } });
				if (best[g] != null) top.Add(best[g]);
			}
			List<string> own = new List<string>();
			foreach (KeyValuePair<string, int> each in PartyHistory(user)) own.Add(each.Key + "|" + each.Value);
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() {
					{ "partyId", int.Parse(line[0]) }, { "partyGpList", groups }, { "totalCount", _users.Count },
					{ "waveBaseScore", int.Parse(line[2]) }, { "wavePenaltyScore", int.Parse(line[3]) }, { "retrieveScore", int.Parse(line[4]) },
					{ "activityMsg", line[5] }, { "activityRecordMsg", string.Empty }, { "imgUrl", string.Empty },
					{ "activityUpdateTime", updated }, { "activityHistoryUpdateTime", updated },
					{ "activityHistory", own }, { "activityGpTopList", top } } },
			};
		}

		// the login's party event and the user's group, from the "party" line (none: null)
		object PartyLogin(int uid)
		{
			string[] party;
			if (!_data.TryGetValue("party", out party) || party.Length == 0) return null;
			string[] line = party[0].Split('|');
			int start = PartyStart(), end = start + int.Parse(line[1]) * 3600;
			return new Dictionary<string, object>() { { "enable", 1 }, { "partyGpId", PartyGroup(uid) }, { "startTime", start }, { "endTime", end },
				{ "battleStartTime", start }, { "battleEndTime", end } };
		}

		// today's 00:00 UTC, as a Unix time
		static int PartyStart()
		{
			return (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400);
		}

		int PartyGroup(int uid)
		{
			string[] groups;
			return _data.TryGetValue("partyGroups", out groups) && groups.Length > 0 ? (uid - 1) % groups.Length + 1 : -1;
		}

		static Dictionary<string, int> PartyHistory(Dictionary<string, object> user)
		{
			Dictionary<string, int> history = new Dictionary<string, int>();
			if (user.TryGetValue("partyHistory", out object kept))
			{
				foreach (string each in kept.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries))
					history[each.Split('|')[0]] = int.Parse(each.Split('|')[1]);
			}
			return history;
		}
	}
}
