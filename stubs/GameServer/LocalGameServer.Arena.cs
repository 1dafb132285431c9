// Stands in for the game's server: the arena of a player who has not fought there yet (a piece of LocalGameServer).
// Each reply carries the user and "arenaUser": arena level 1, no experience, ranks, streak or dan level yet, the
// user's helper card as arena helper.
//   *    /api/arena/login          {"respond":1,"user":{..},"arenaUser":{..},"data":{"detailedRank":0,..}}
//   *    /api/arena/setting        the same with "data":{"playerRank":0,"detailedRank":0,"defenseDetails":[]}
//   *    /api/arena/seasons/list   the same with "data":{"lastSeason":{rank 0, no rewards},"currentSeason":{..}}
//   *    /api/arena/floor/List     the same with "data":{"floorInfo":[..]}: the data set's "arenaFloors" lines (the buildings,
//                                  "arenaId|masterUid|masterName|masterLevel|masterRank|hp|maxHp|expiry|monsterId:level[:cardId],.."
//                                  their defenders), those of other masters; with "manage" those the caller is master of
//   *    /api/arena/floor/details  the same with "data":{"floorDetails":{..},"rankingList":[],"playerInfo":{..}}: the building
//                                  "arenaId"; a "team" ("cardId,cardId,..") its master sends becomes its defenders (kept
//                                  while the server runs)
//   *    /api/arena/now/list       the same with "data":{"rankings":[..]}: the buildings standing (generation 1); now/details
//                                  their players ("rankingUserDetails", none: the server keeps no battles)
//   *    /api/arena/past/list      the same from the "arenaRecords" lines (last season's buildings,
//                                  "arenaId|generation|arenaName|masterUid|masterIcon|masterRank|hp|uid:name:icon:score,.."
//                                  the players by place); past/details the players of "arenaId" and "generation"
//   *    /api/arena/helpers        the same with "data":{"alluserList":[..]}: the data set's "helpers" lines (LocalGameServer.Floor.cs)
//   *    /api/arena/upgrade/list   the same with "data":{"floorInfo":[..]}: the dan buildings of the user's dan level, the data
//                                  set's "arenaDanFloors" lines "arenaId|danLevel|name|startTime|expiry|waveCount|retryTicketRequire"
//                                  (none challenged: the server keeps no battles)
// A user's arena record is a line of the data set's "arenaUsers" (none shipped: only data raises a user there, the server
// keeps no arena battles) "uid|level|exp|danLevel|danExp|retryTicket|challengeStartTime|challengeEndTime[|dailyBattleRemain]";
// without one, the player who has not fought there yet. The attacks left today: the line's last field, else all 5 (the
// client's dailyBattleMax; no table gives it).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		// the defenders each building's master sent ("team"), by arenaId, in the lines' form
		readonly Dictionary<string, string> _arenaTeams = new Dictionary<string, string>();

		object ArenaReply(string path, Dictionary<string, string> param, int uid, Dictionary<string, object> user)
		{
			Dictionary<string, object> data;
			List<object> list = new List<object>();
			string arenaId, generation, team;
			param.TryGetValue("arenaId", out arenaId);
			param.TryGetValue("generation", out generation);
			switch (path)
			{
				case "api/arena/login":
					data = new Dictionary<string, object>() { { "detailedRank", 0 }, { "previousRank", 0 }, { "previousDetailedRank", 0 } };
					break;
				case "api/arena/setting":
					data = new Dictionary<string, object>() { { "playerRank", 0 }, { "detailedRank", 0 }, { "defenseDetails", new object[0] } };
					break;
				case "api/arena/seasons/list":
					data = new Dictionary<string, object>() {
						{ "lastSeason", new Dictionary<string, object>() { { "rank", 0 }, { "playerRank", 0 }, { "score", 0 },
							{ "standardReward", new object[0] }, { "chestReward", new object[0] }, { "claimed", 0 } } },
						{ "currentSeason", new Dictionary<string, object>() { { "rank", 0 }, { "playerRank", 0 }, { "rewardList", new object[0] } } },
					};
					break;
				case "api/arena/floor/List":
					foreach (string[] f in _ArenaLines("arenaFloors"))
						if ((f[1] == uid.ToString()) == param.ContainsKey("manage"))
							list.Add(new Dictionary<string, object>() {
								{ "arenaId", int.Parse(f[0]) }, { "masterUid", int.Parse(f[1]) }, { "masterName", f[2] },
								{ "masterRank", int.Parse(f[4]) }, { "hp", int.Parse(f[5]) }, { "maxHp", int.Parse(f[6]) },
								{ "expiry", int.Parse(f[7]) }, { "defenseMonsters", _ArenaDefense(f).ConvertAll(d => d["monsterId"]) },
							});
					data = new Dictionary<string, object>() { { "floorInfo", list } };
					break;
				case "api/arena/floor/details":
					string[] floor = _ArenaLines("arenaFloors").Find(f => f[0] == arenaId);
					if (floor == null) return new Dictionary<string, object>() { { "respond", 0 } };
					if (param.TryGetValue("team", out team) && floor[1] == uid.ToString())
					{
						List<string> defenders = new List<string>();
						foreach (string cardId in team.Split(','))
						{
							string card = _cards[uid].Find(c => c.Split('|')[0] == cardId);
							defenders.Add(card == null ? "0:0" : card.Split('|')[1] + ":" + card.Split('|')[3] + ":" + cardId);
						}
						_arenaTeams[arenaId] = string.Join(",", defenders);
					}
					data = new Dictionary<string, object>() {
						{ "floorDetails", new Dictionary<string, object>() {
							{ "arenaId", int.Parse(floor[0]) }, { "masterUID", int.Parse(floor[1]) }, { "masterName", floor[2] },
							{ "masterLevel", int.Parse(floor[3]) }, { "masterRank", int.Parse(floor[4]) }, { "hp", int.Parse(floor[5]) },
							{ "maxHp", int.Parse(floor[6]) }, { "expiry", int.Parse(floor[7]) }, { "generation", 1 },
							{ "defenseDetails", _ArenaDefense(floor) },
						} },
						{ "rankingList", new object[0] },
						{ "playerInfo", new Dictionary<string, object>() { { "rank", 0 }, { "score", 0 } } },
					};
					break;
				case "api/arena/now/list":
					foreach (string[] f in _ArenaLines("arenaFloors"))
						list.Add(new Dictionary<string, object>() {
							{ "arenaId", int.Parse(f[0]) }, { "generation", 1 }, { "arenaName", f[2] }, { "masterUid", int.Parse(f[1]) },
							{ "masterIcon", _ArenaDefense(f)[0]["monsterId"] }, { "masterRank", int.Parse(f[4]) },
							{ "hp", int.Parse(f[5]) }, { "expire", int.Parse(f[7]) },
						});
					data = new Dictionary<string, object>() { { "rankings", list } };
					break;
				case "api/arena/now/details":
					data = new Dictionary<string, object>() { { "rankingUserDetails", list } };
					break;
				case "api/arena/past/list":
				case "api/arena/past/details":
					foreach (string[] f in _ArenaLines("arenaRecords"))
					{
						List<object> players = new List<object>();
						int place = 0, score = 0;
						foreach (string player in f[7].Split(',', StringSplitOptions.RemoveEmptyEntries))
						{
							string[] p = player.Split(':');
							players.Add(new Dictionary<string, object>() { { "uid", int.Parse(p[0]) }, { "name", p[1] },
								{ "icon", int.Parse(p[2]) }, { "rank", players.Count + 1 }, { "playerRank", players.Count + 1 }, { "score", int.Parse(p[3]) } });
							if (p[0] == uid.ToString()) { place = players.Count; score = int.Parse(p[3]); }
						}
						if (path == "api/arena/past/details" && f[0] == arenaId && f[1] == generation) list = players;
						if (path == "api/arena/past/list")
							list.Add(new Dictionary<string, object>() {
								{ "arenaId", int.Parse(f[0]) }, { "generation", int.Parse(f[1]) }, { "arenaName", f[2] },
								{ "masterUid", int.Parse(f[3]) }, { "masterIcon", int.Parse(f[4]) }, { "masterRank", int.Parse(f[5]) },
								{ "hp", int.Parse(f[6]) }, { "playerRank", place }, { "playerScore", score },
							});
					}
					data = new Dictionary<string, object>() { { path == "api/arena/past/list" ? "rankings" : "rankingUserDetails", list } };
					break;
				case "api/arena/upgrade/list":
					foreach (string[] f in _ArenaLines("arenaDanFloors"))
						if (f[1] == _ArenaUser(uid)[3])
							list.Add(new Dictionary<string, object>() {
								{ "arenaId", int.Parse(f[0]) }, { "masterName", f[2] }, { "startTime", int.Parse(f[3]) },
								{ "expiry", int.Parse(f[4]) }, { "waveCount", int.Parse(f[5]) }, { "retryTicketRequire", int.Parse(f[6]) },
								{ "isDanFloor", true }, { "dan_isChallenged", false },
							});
					data = new Dictionary<string, object>() { { "floorInfo", list } };
					break;
				case "api/arena/helpers":
					string[] helpers;
					data = new Dictionary<string, object>() { { "alluserList", _data.TryGetValue("helpers", out helpers) ? helpers : new string[0] } };
					break;
				default:
					return null;
			}
			object helperCardId;
			int[] a = Array.ConvertAll(_ArenaUser(uid), int.Parse);
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "arenaUser", new Dictionary<string, object>() {
					{ "helperCardId", user.TryGetValue("helperCardId", out helperCardId) ? helperCardId : 0 },
					{ "level", a[1] }, { "exp", a[2] }, { "dailyBattleRemain", a.Length > 8 ? a[8] : 5 }, { "rank", 0 }, { "rankScore", 0 },
					{ "talent", new int[0] },
					{ "streak", new Dictionary<string, object>() { { "count", 0 }, { "bonus", 0 }, { "endTime", 0 } } },
					{ "subLevel", new Dictionary<string, object>() { { "level", a[3] }, { "exp", a[4] }, { "retryTicket", a[5] },
						{ "challengeStartTime", a[6] }, { "challengeEndTime", a[7] } } },
				} },
				{ "data", data },
			};
		}

		List<string[]> _ArenaLines(string table)
		{
			string[] lines;
			return _data.TryGetValue(table, out lines) ? new List<string>(lines).ConvertAll(line => line.Split('|')) : new List<string[]>();
		}

		// the user's arena record: its "arenaUsers" line, else level 1 with nothing yet
		string[] _ArenaUser(int uid)
		{
			return _ArenaLines("arenaUsers").Find(u => u[0] == uid.ToString()) ?? new[] { uid.ToString(), "1", "0", "0", "0", "0", "0", "0" };
		}

		// a building's defenders: the team its master sent, else its line's
		List<Dictionary<string, object>> _ArenaDefense(string[] floor)
		{
			string team;
			List<Dictionary<string, object>> defenders = new List<Dictionary<string, object>>();
			foreach (string defender in (_arenaTeams.TryGetValue(floor[0], out team) ? team : floor[8]).Split(','))
			{
				string[] d = defender.Split(':');
				defenders.Add(new Dictionary<string, object>() { { "monsterId", int.Parse(d[0]) }, { "level", int.Parse(d[1]) },
					{ "cardId", d.Length > 2 ? int.Parse(d[2]) : 0 } });
			}
			return defenders;
		}
	}
}
