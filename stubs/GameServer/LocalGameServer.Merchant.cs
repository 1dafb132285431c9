// Stands in for the game's server: the merchant's goods (a piece of LocalGameServer).
//   *    /api/user/merchant/list  {"respond":1,"user":{..},"data":{"merchandises":[..],"purchaseInfo":null}} - the data
//                                 set's "merchandises" lines "id|category|type|value|price|quantity|remaining|title"
//                                 (type a reward type: 3 a card of the monster id value), on sale with no end time
//   *    /api/arena/merchant/list the same from the "arenaMerchandises" lines (the arena's shop)
//   *    /api/guild/stagePurchase/list  the same as "data":{"stagePurchaseList":[..]} from the "guildStages" lines (the
//                                 stages a guild buys: type 48, a stage purchase of the stage id value)
//   *    /api/user/stagePurchase/list  the same from the "stagePurchases" lines (the stages on sale to a user), then
//                                 "|startTime|endTime" of the good's sale (Unix times)
// The merchant's goods (the soul shop's) cost souls: a good of the "merchandises" lines carries its price as the
// "requireValue" the soul shop reads, a card (type 3) its value as the card line the shop parses
// ("0|monsterId|0|1|1|0", a level 1 card not yet made), and its remaining less what the user has bought of it.
//   *    /api/user/merchant/purchase  "itemId", "itemAmount" (none: 1) - the good's price times the amount taken from
//                                 the user's souls, a card good adds that many level 1 cards of its monster to the user's
//                                 cards; {"respond":1,"user":{..},"cards":[..],"data":{"cardIds":[..]}}. Refused (respond 12,
//                                 a code the client's respond check hands to the caller) for a user without the souls or
//                                 a good sold out. What the user bought is kept on it as "merchantBought" ("id|count,...").
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object MerchantReply(string path, Dictionary<string, string> param, int uid, Dictionary<string, object> user)
		{
			if (path == "api/user/merchant/purchase") return MerchantPurchase(param, uid, user);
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
					Dictionary<string, object> merchandise = new Dictionary<string, object>() {
						{ "id", f[0] }, { "category", int.Parse(f[1]) }, { "type", int.Parse(f[2]) }, { "value", f[3] },
						{ "price", int.Parse(f[4]) }, { "quantity", int.Parse(f[5]) }, { "remaining", int.Parse(f[6]) },
						{ "total", int.Parse(f[6]) }, { "title", f[7] },
						{ "startTime", f.Length > 9 ? long.Parse(f[8]) : 0 }, { "endTime", f.Length > 9 ? long.Parse(f[9]) : 0 },
					};
					if (table == "merchandises")
					{
						merchandise["requireValue"] = f[4];
						if (f[2] == "3") merchandise["value"] = "0|" + f[3] + "|0|1|1|0";
						merchandise["remaining"] = int.Parse(f[6]) - Bought(user, f[0]);
					}
					merchandises.Add(merchandise);
				}
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { table == "guildStages" || table == "stagePurchases" ? "stagePurchaseList" : "merchandises", merchandises } } },
			};
		}

		object MerchantPurchase(Dictionary<string, string> param, int uid, Dictionary<string, object> user)
		{
			string id, text;
			int amount;
			param.TryGetValue("itemId", out id);
			if (!param.TryGetValue("itemAmount", out text) || !int.TryParse(text, out amount) || amount < 1) amount = 1;
			string[] lines, good = null;
			if (_data.TryGetValue("merchandises", out lines))
			{
				foreach (string line in lines) if (line.Split('|')[0] == id && line.Split('|').Length >= 8) good = line.Split('|');
			}
			object had;
			int souls = user.TryGetValue("soul", out had) ? (int)had : 0;
			if (good == null || souls < int.Parse(good[4]) * amount || int.Parse(good[6]) - Bought(user, id) < amount)
			{
				return new Dictionary<string, object>() { { "respond", 12 }, { "user", user } };
			}
			user["soul"] = souls - int.Parse(good[4]) * amount;
			Dictionary<string, int> bought = BoughtCounts(user);
			bought[id] = Bought(user, id) + amount;
			List<string> entries = new List<string>();
			foreach (KeyValuePair<string, int> each in bought) entries.Add(each.Key + "|" + each.Value);
			user["merchantBought"] = string.Join(",", entries);
			List<int> cardIds = new List<int>();
			if (good[2] == "3")
			{
				int next = 1;
				foreach (string line in _cards[uid]) next = System.Math.Max(next, int.Parse(line.Split('|')[0]) + 1);
				for (int i = 0; i < amount * int.Parse(good[5]); i++)
				{
					_cards[uid].Add(next + "|" + good[3] + "|0|1|1|" + System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
					cardIds.Add(next++);
				}
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "cards", _cards[uid] },
				{ "data", new Dictionary<string, object>() { { "cardIds", cardIds } } },
			};
		}

		/// <summary>How many of the good the user has bought.</summary>
		static int Bought(Dictionary<string, object> user, string id)
		{
			int count;
			return BoughtCounts(user).TryGetValue(id ?? string.Empty, out count) ? count : 0;
		}

		static Dictionary<string, int> BoughtCounts(Dictionary<string, object> user)
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();
			object kept;
			if (!user.TryGetValue("merchantBought", out kept)) return counts;
			foreach (string entry in ((string)kept).Split(','))
			{
				string[] f = entry.Split('|');
				if (f.Length == 2) counts[f[0]] = int.Parse(f[1]);
			}
			return counts;
		}
	}
}
