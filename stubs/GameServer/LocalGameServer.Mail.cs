// Stands in for the game's server: the mails between two players (a piece of LocalGameServer).
// A user's mails are its "mails" ({"<other uid>":[{"uid":..,"targetUid":..,"message":"..","created":..,"systemMessage":0},..]},
// the sender's uid first, oldest first): a line sent is kept with the sender and, when the other is a user of this server,
// with the other too (a player of the data set's lines only, as "Mei" of "mailContacts", has no users-file entry). A new
// user has none.
//   *    /api/mail/send   the posted "message" to the posted "targetUid", kept: {"respond":1,"user":{..},"data":
//                         {"messageContent":[..]}} with the conversation's lines (GameJSON.MailContent)
//   *    /api/mail/list   the same for the posted "targetUid", nothing kept
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object MailReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			string target;
			if ((path != "api/mail/send" && path != "api/mail/list") || !param.TryGetValue("targetUid", out target)) return null;
			Dictionary<string, List<Dictionary<string, object>>> mails = Mails(user);
			if (path == "api/mail/send")
			{
				string message;
				param.TryGetValue("message", out message);
				Dictionary<string, object> line = new Dictionary<string, object>() {
					{ "uid", user["uid"] }, { "targetUid", int.Parse(target) }, { "message", message ?? string.Empty },
					{ "created", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "systemMessage", 0 },
				};
				Keep(user, target, line);
				Dictionary<string, object> other;
				if (_users.TryGetValue(int.Parse(target), out other) && other != user) Keep(other, user["uid"].ToString(), line);
				mails = Mails(user);
			}
			List<Dictionary<string, object>> lines;
			if (!mails.TryGetValue(target, out lines)) lines = new List<Dictionary<string, object>>();
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "messageContent", lines } } },
			};
		}

		static Dictionary<string, List<Dictionary<string, object>>> Mails(Dictionary<string, object> user)
		{
			object kept;
			if (!user.TryGetValue("mails", out kept)) return new Dictionary<string, List<Dictionary<string, object>>>();
			return JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, object>>>>(JsonSerializer.SerializeToElement(kept));
		}

		static void Keep(Dictionary<string, object> user, string other, Dictionary<string, object> line)
		{
			Dictionary<string, List<Dictionary<string, object>>> mails = Mails(user);
			if (!mails.ContainsKey(other)) mails[other] = new List<Dictionary<string, object>>();
			mails[other].Add(line);
			user["mails"] = JsonSerializer.SerializeToElement(mails);
		}
	}
}
