// Stands in for the game's server: the players a user knows and the rewards claimed (a piece of LocalGameServer).
//   *    /api/user/friend/list    {"respond":1,"user":{...},"data":{"alluserList":[..]}} - the data set's "friends" lines
//   *    /api/user/request/list   the same from the "friendRequests" lines (players asking to become friends), then the
//                                 users of this server who sent the user a request
//   *    /api/user/request/send   the request to the posted "targetUid" is kept (the sender's "friendRequestsSent", uids
//                                 joined by ','): {"respond":1,"user":{...}}
//   *    /api/mail/contacts       the same from the "mailContacts" lines (players the user has mails with)
//                                 each line in the helper line form of the "helpers" lines (LocalGameServer.Floor.cs)
//   *    /api/user/reward/history {"respond":1,"user":{...},"data":{"rewards":[..]}} - the "rewardHistory" lines
//                                 "rewardId|rewardType|rewardValue|title|claimedTime" as claimed rewards
using System;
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
				List<string> users = new List<string>(_data.TryGetValue(table, out lines) ? lines : new string[0]);
				if (path == "api/user/request/list")
					foreach (Dictionary<string, object> sender in _users.Values)
						if (Array.IndexOf(RequestsSent(sender), user["uid"].ToString()) >= 0) users.Add(HelperLine(sender));
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "alluserList", users } } },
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

		object FriendRequestReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			string target;
			if (path != "api/user/request/send" || !param.TryGetValue("targetUid", out target)) return null;
			List<string> sent = new List<string>(RequestsSent(user));
			if (!sent.Contains(target)) sent.Add(target);
			user["friendRequestsSent"] = string.Join(",", sent);
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
			};
		}

		static string[] RequestsSent(Dictionary<string, object> user)
		{
			object sent;
			return user.TryGetValue("friendRequestsSent", out sent) ? sent.ToString().Split(',') : new string[0];
		}

		/// <summary>A user of this server in the helper line form, with its helper card (its guild helper in the guild).</summary>
		string HelperLine(Dictionary<string, object> user, string cardField = "helperCardId")
		{
			object cardId;
			if (!user.TryGetValue(cardField, out cardId)) user.TryGetValue("helperCardId", out cardId);
			string card = "0|0|0|1|1|0";
			foreach (string line in _cards[(int)user["uid"]])
				if (cardId != null && line.Split('|')[0] == cardId.ToString()) card = line;
			string[] c = card.Split('|');
			object capacity;
			if (!user.TryGetValue("friendsCapacity", out capacity)) capacity = 0;
			return user["uid"] + "|" + user["name"] + "|0|" + user["level"] + "|0|" + capacity + "|0|" + c[0] + "|1|" + c[1] + "|" + c[3] + "|" + c[4] + "|0";
		}
	}
}
