// Stands in for the game's server: the players a user knows (a piece of LocalGameServer). A user's friends and the
// requests it was sent are kept as its "friends" and "friendRequests" fields (lines in the helper line form of the "helpers"
// lines, LocalGameServer.Floor.cs, joined by '\n'), first the data set's "friends" and "friendRequests" lines, given once as
// the user first asks for them; after that the user keeps what it has.
//   *    /api/user/friend/list    {"respond":1,"user":{...},"data":{"alluserList":[..]}} - the user's friends
//   *    /api/user/request/list   the same from the user's requests, then the users of this server who sent the user a
//                                 request
//   *    /api/user/request/send   the request to the posted "targetUid" is kept (the sender's "friendRequestsSent", uids
//                                 joined by ','): {"respond":1,"user":{...}}
//   *    /api/user/request/accept the request of the posted "targetUid" becomes a friend (a user of this server: each the
//                                 other's), /api/user/request/remove it is dropped; /api/user/friend/remove the friend of
//                                 the posted "targetUid" is dropped (a user of this server: each from the other's); each
//                                 {"respond":1,"user":{...}} ("totalFriends" the friends kept), respond 0 for none such
//   *    /api/user/search         {"respond":1,"user":{...},"data":{"user":{..}}} - the user of this server, or the player of
//                                 the data set's lines, of the posted "targetUid" (GameJSON.Helper: its helper card as
//                                 "cards"); no "user" for none such
//   *    /api/mail/contacts       the data set's "mailContacts" lines (players the user has mails with) as the lists above,
//                                 then the users of this server the user has mails with (LocalGameServer.Mail.cs)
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
				List<string> users = table == "mailContacts" ? new List<string>(_data.TryGetValue(table, out lines) ? lines : new string[0]) : Kept(user, table);
				if (path == "api/user/request/list")
					foreach (Dictionary<string, object> sender in _users.Values)
						if (Array.IndexOf(RequestsSent(sender), user["uid"].ToString()) >= 0) users.Add(HelperLine(sender));
				int uid;
				if (path == "api/mail/contacts")
					foreach (string other in Mails(user).Keys)
						if (int.TryParse(other, out uid) && _users.ContainsKey(uid) && !users.Exists(each => each.Split('|')[0] == other)) users.Add(HelperLine(_users[uid]));
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "alluserList", users } } },
				};
			}
			return null;
		}

		object FriendRequestReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			string target;
			if (!param.TryGetValue("targetUid", out target)) return null;
			if (path == "api/user/search") return SearchReply(target, user);
			if (path == "api/user/request/accept" || path == "api/user/request/remove" || path == "api/user/friend/remove")
				return FriendReply(path, target, user);
			if (path != "api/user/request/send") return null;
			List<string> sent = new List<string>(RequestsSent(user));
			if (!sent.Contains(target)) sent.Add(target);
			user["friendRequestsSent"] = string.Join(",", sent);
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
			};
		}

		/// <summary>A request accepted or dropped, a friend dropped: the user's kept lists and, a user of this server, its.</summary>
		object FriendReply(string path, string target, Dictionary<string, object> user)
		{
			Dictionary<string, object> other = null;
			int uid;
			if (int.TryParse(target, out uid)) _users.TryGetValue(uid, out other);
			string me = user["uid"].ToString();
			List<string> friends = Kept(user, "friends"), requests = Kept(user, "friendRequests");
			List<string> list = path == "api/user/friend/remove" ? friends : requests;
			string line = list.Find(each => each.Split('|')[0] == target);
			List<string> sent = other == null ? new List<string>() : new List<string>(RequestsSent(other));
			if (path != "api/user/friend/remove" && sent.Remove(me))
			{
				other["friendRequestsSent"] = string.Join(",", sent);   // a request of a user of this server
				line = HelperLine(other);
			}
			else if (line == null) return new Dictionary<string, object>() { { "respond", 0 } };
			list.RemoveAll(each => each.Split('|')[0] == target);
			if (path == "api/user/request/accept") friends.Add(line);
			if (other != null && path != "api/user/request/remove")
			{
				List<string> theirs = Kept(other, "friends");
				theirs.RemoveAll(each => each.Split('|')[0] == me);
				if (path == "api/user/request/accept") theirs.Add(HelperLine(user));
				other["friends"] = string.Join("\n", theirs);
				other["totalFriends"] = theirs.Count;
			}
			user["friends"] = string.Join("\n", friends);
			user["friendRequests"] = string.Join("\n", requests);
			user["totalFriends"] = friends.Count;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
			};
		}

		/// <summary>The user or data set player of that uid in the client's GameJSON.Helper form, with its helper card.</summary>
		object SearchReply(string target, Dictionary<string, object> user)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			Dictionary<string, object> other;
			int uid;
			string found = null;
			string[] lines;
			if (int.TryParse(target, out uid) && _users.TryGetValue(uid, out other)) found = HelperLine(other);
			foreach (string table in new[] { "helpers", "friends", "friendRequests", "mailContacts" })
				if (found == null && _data.TryGetValue(table, out lines)) found = Array.Find(lines, each => each.Split('|')[0] == target);
			if (found != null)
			{
				string[] f = found.Split('|');
				data["user"] = new Dictionary<string, object>() {
					{ "uid", int.Parse(f[0]) }, { "name", f[1] }, { "lastLogin", int.Parse(f[2]) }, { "level", int.Parse(f[3]) },
					{ "totalFriends", int.Parse(f[4]) }, { "friendsCapacity", int.Parse(f[5]) },
					{ "cards", new[] { new Dictionary<string, object>() { { "cardId", int.Parse(f[7]) }, { "monsterId", int.Parse(f[9]) },
						{ "level", int.Parse(f[10]) }, { "skillLevel", int.Parse(f[11]) }, { "refineLevel", int.Parse(f[12]) } } } },
				};
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", data },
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
			object friends;
			if (!user.TryGetValue("totalFriends", out friends)) friends = 0;
			return user["uid"] + "|" + user["name"] + "|0|" + user["level"] + "|" + friends + "|" + capacity + "|0|" + c[0] + "|1|" + c[1] + "|" + c[3] + "|" + c[4] + "|0";
		}
	}
}
