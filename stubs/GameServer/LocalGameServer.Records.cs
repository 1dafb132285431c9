// Stands in for the game's server: the players' records of a floor and a user's missions (a piece of LocalGameServer).
//   *    /api/ranking/records         {"respond":1,"user":{...},"data":{"rankingUsers":[..]}} - the floor's ranking:
//   *    /api/floor/rechallengeRecord the same records as "data":{"record":[..]}
//                                 the data set's "rankings" lines of the floor asked ("floorId|uid|score|rounds|seconds"),
//                                 best score first; the player is the "helpers" line of that uid (the helper line form,
//                                 LocalGameServer.Floor.cs), whose lent card is the record's team and helper
//   *    /api/user/missionList        {"respond":1,"user":{...},"data":{"missionProgress":{}}} - the stand-in keeps no
//                                 missions of a user: none in progress
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object RecordsReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			if (path == "api/user/missionList")
			{
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "missionProgress", new Dictionary<string, object>() } } },
				};
			}
			if (path != "api/ranking/records" && path != "api/floor/rechallengeRecord") return null;
			string floorId;
			param.TryGetValue("floorId", out floorId);
			List<object> records = new List<object>();
			foreach (string[] line in _Lines("rankings", floorId ?? string.Empty).OrderByDescending(l => int.Parse(l[2])))
			{
				List<string[]> player = _Lines("helpers", line[1]);
				if (player.Count == 0) continue;
				string[] p = player[0];
				string card = p[7] + "|" + p[9] + "|0|" + p[10] + "|" + p[11] + "|0";
				records.Add(new Dictionary<string, object>() {
					{ "rank", records.Count + 1 },
					{ "userString", string.Join("|", p) },
					{ "helperCard", card },
					{ "team", "0," + card },
					{ "dragonList", new int[0] },
					{ "score", int.Parse(line[2]) },
					{ "extras", new Dictionary<string, object>() {
						{ "rounds", line.Length > 3 ? int.Parse(line[3]) : 0 },
						{ "gamePlayTime", line.Length > 4 ? int.Parse(line[4]) : 0 },
						{ "realTime", line.Length > 4 ? int.Parse(line[4]) : 0 },
					} },
				});
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { path == "api/ranking/records" ? "rankingUsers" : "record", records } } },
			};
		}
	}
}
