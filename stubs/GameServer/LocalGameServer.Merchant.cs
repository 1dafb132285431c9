// Stands in for the game's server: the merchant's goods (a piece of LocalGameServer).
//   *    /api/user/merchant/list  {"respond":1,"user":{..},"data":{"merchandises":[..],"purchaseInfo":null}} - the data
//                                 set's "merchandises" lines "id|category|type|value|price|quantity|remaining|title"
//                                 (type a reward type: 3 a card of the monster id value), on sale with no end time
//   *    /api/arena/merchant/list the same from the "arenaMerchandises" lines (the arena's shop)
//   *    /api/guild/stagePurchase/list  the same as "data":{"stagePurchaseList":[..]} from the "guildStages" lines (the
//                                 stages a guild buys: type 48, a stage purchase of the stage id value)
//   *    /api/user/stagePurchase/list  the same from the "stagePurchases" lines (the stages on sale to a user), then
//                                 "|startTime|endTime" of the good's sale (Unix times)
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object MerchantReply(string path, Dictionary<string, object> user)
		{
			string table = path == "api/user/merchant/list" ? "merchandises" : path == "api/arena/merchant/list" ? "arenaMerchandises"
				: path == "api/guild/stagePurchase/list" ? "guildStages" : path == "api/user/stagePurchase/list" ? "stagePurchases" : null;
			if (table == null) return null;
			string[] lines;
			List<object> merchandises = new List<object>();
			if (_data.TryGetValue(table, out lines))
			{
				foreach (string line in lines)
				{
					string[] f = line.Split('|');
					if (f.Length < 8) continue;
					merchandises.Add(new Dictionary<string, object>() {
						{ "id", f[0] }, { "category", int.Parse(f[1]) }, { "type", int.Parse(f[2]) }, { "value", f[3] },
						{ "price", int.Parse(f[4]) }, { "quantity", int.Parse(f[5]) }, { "remaining", int.Parse(f[6]) },
						{ "total", int.Parse(f[6]) }, { "title", f[7] },
						{ "startTime", f.Length > 9 ? long.Parse(f[8]) : 0 }, { "endTime", f.Length > 9 ? long.Parse(f[9]) : 0 },
					});
				}
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { table == "guildStages" || table == "stagePurchases" ? "stagePurchaseList" : "merchandises", merchandises } } },
			};
		}
	}
}
