// Stands in for the game's server: the arena of a player who has not fought there yet (a piece of LocalGameServer).
// Each reply carries the user and "arenaUser": arena level 1, no experience, ranks, streak or dan level yet, the
// user's helper card as arena helper.
//   *    /api/arena/login          {"respond":1,"user":{..},"arenaUser":{..},"data":{"detailedRank":0,..}}
//   *    /api/arena/setting        the same with "data":{"playerRank":0,"detailedRank":0,"defenseDetails":[]}
//   *    /api/arena/seasons/list   the same with "data":{"lastSeason":{rank 0, no rewards},"currentSeason":{..}}
//   *    /api/arena/floor/List     the same with "data":{"floorInfo":[]} (no buildings to attack or defend yet)
//   *    /api/arena/helpers        the same with "data":{"alluserList":[..]}: the data set's "helpers" lines (LocalGameServer.Floor.cs)
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object ArenaReply(string path, Dictionary<string, object> user)
		{
			Dictionary<string, object> data;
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
					data = new Dictionary<string, object>() { { "floorInfo", new object[0] } };
					break;
				case "api/arena/helpers":
					string[] helpers;
					data = new Dictionary<string, object>() { { "alluserList", _data.TryGetValue("helpers", out helpers) ? helpers : new string[0] } };
					break;
				default:
					return null;
			}
			object helperCardId;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "arenaUser", new Dictionary<string, object>() {
					{ "helperCardId", user.TryGetValue("helperCardId", out helperCardId) ? helperCardId : 0 },
					{ "level", 1 }, { "exp", 0 }, { "rank", 0 }, { "rankScore", 0 }, { "talent", new int[0] },
					{ "streak", new Dictionary<string, object>() { { "count", 0 }, { "bonus", 0 }, { "endTime", 0 } } },
					{ "subLevel", new Dictionary<string, object>() { { "level", 0 }, { "exp", 0 } } },
				} },
				{ "data", data },
			};
		}
	}
}
