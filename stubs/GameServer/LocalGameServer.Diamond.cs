// Stands in for the game server's diamond store calls (a piece of LocalGameServer):
//   api/user/diamond/list      {"respond":1,"user":..,"data":{"diamonds":[..]}}: the products of the "diamonds"
//                              lines (data/diamonds.txt, or SetData), "itemId|diamonds|productIdentifier|currencySymbol|price|shouldDisplay"
//   api/user/diamond/purchase  refused: no paid receipt ever verifies here (respond 12, a code the client's respond
//                              check hands to the caller; the real server's code for it is not known)
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object DiamondReply(string path, Dictionary<string, string> param, int uid, Dictionary<string, object> user)
		{
			if (path == "api/user/diamond/list")
			{
				string[] lines;
				if (!_data.TryGetValue("diamonds", out lines)) lines = new string[0];
				List<object> diamonds = new List<object>();
				foreach (string line in lines)
				{
					string[] f = line.Split('|');
					diamonds.Add(new Dictionary<string, object>() {
						{ "itemId", int.Parse(f[0], CultureInfo.InvariantCulture) },
						{ "diamonds", int.Parse(f[1], CultureInfo.InvariantCulture) },
						{ "productIdentifier", f[2] },
						{ "currencySymbol", f[3] },
						{ "price", float.Parse(f[4], CultureInfo.InvariantCulture) },
						{ "shouldDisplay", f[5] == "1" || f[5] == "true" },
					});
				}
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "diamonds", diamonds } } },
				};
			}
			if (path == "api/user/diamond/purchase")
			{
				string product;
				if (!param.TryGetValue("productIdentifier", out product)) product = string.Empty;
				return new Dictionary<string, object>() {
					{ "respond", 12 },
					{ "errorMessage", "receipt of " + product + " not verified" },
				};
			}
			return null;
		}
	}
}
