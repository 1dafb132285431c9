// Stands in for the game's server: the players a user knows and the rewards claimed (a piece of LocalGameServer).
//   *    /api/user/friend/list    {"respond":1,"user":{...},"data":{"alluserList":[..]}} - the data set's "friends" lines
//   *    /api/user/request/list   the same from the "friendRequests" lines (players asking to become friends)
//   *    /api/mail/contacts       the same from the "mailContacts" lines (players the user has mails with)
//                                 each line in the helper line form of the "helpers" lines (LocalGameServer.Floor.cs)
//   *    /api/user/reward/history {"respond":1,"user":{...},"data":{"rewards":[..]}} - the "rewardHistory" lines
//                                 "rewardId|rewardType|rewardValue|title|claimedTime" as claimed rewards
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		static readonly Dictionary<string, string> SOCIAL_LISTS = new Dictionary<string, string>() {
			{ "api/user/friend/list", "friends" },
			{ "api/user/request/list", "friendRequests" },
			{ "api/mail/contacts", "mailContacts" },
		};

		object SocialReply(string path, Dictionary<string, object> user)
		{
			string table;
			string[] lines;
			if (SOCIAL_LISTS.TryGetValue(path, out table))
			{
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "alluserList", _data.TryGetValue(table, out lines) ? lines : new string[0] } } },
				};
			}
			if (path != "api/user/reward/history") return null;
			List<object> rewards = new List<object>();
			if (_data.TryGetValue("rewardHistory", out lines))
			{
				foreach (string line in lines)
				{
					string[] fields = line.Split('|');
					if (fields.Length < 5) continue;
					rewards.Add(new Dictionary<string, object>() {
						{ "rewardId", fields[0] }, { "rewardType", int.Parse(fields[1]) }, { "rewardValue", fields[2] },
						{ "title", fields[3] }, { "claimed", 1 }, { "claimedTime", int.Parse(fields[4]) },
					});
				}
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "rewards", rewards } } },
			};
		}
	}
}
