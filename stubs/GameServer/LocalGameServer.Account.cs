// Stands in for the game's server: the user's own account, its name and the sign-in bound to it (a piece of LocalGameServer).
// The name is the user's "name" (as registered); the sign-in bound is its "binding" ({"type":"email","socialUid":"<address>",
// "token":"..","secret":".."}, the token and the secret, a password, kept only as their SHA-256 in hex); a new user has none.
//   *    /api/user/change_name   the posted "name" becomes the user's: {"respond":1,"user":{..}} (the client takes it back)
//   *    /api/user/binding/bind  the posted "type", "socialUid", "token" and "secret" kept as the user's "binding":
//                                {"respond":1,"user":{..}}
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object AccountReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			string value;
			if (path == "api/user/change_name" && param.TryGetValue("name", out value)) user["name"] = value;
			else if (path == "api/user/binding/bind")
			{
				Dictionary<string, object> binding = new Dictionary<string, object>();
				foreach (string field in new[] { "type", "socialUid", "token", "secret" })
				{
					if (!param.TryGetValue(field, out value)) value = string.Empty;
					binding[field] = field == "token" || field == "secret" ? Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value))).ToLowerInvariant() : value;
				}
				user["binding"] = binding;
			}
			else return null;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
			};
		}
	}
}
