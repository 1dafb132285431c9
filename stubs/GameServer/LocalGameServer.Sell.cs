// Stands in for the game's server: the sale of a user's cards, runes and essences (a piece of LocalGameServer).
//   *    /api/card/sell          "targetCardIds": "id,id,..." - the user's cards of those ids taken from its cards; each
//                                gives the coins the client shows for it (Monster.SellCoinAtLevel: the monster line's
//                                baseSellCoin + incSellCoin * (card level - 1)) and its monster's extractableSoul
//                                as souls. {"respond":1,"user":{..},"cards":[..],"data":{"totalSellCoin":..}}
//   *    /api/card/rune_sell     "targetIds": rune ids - the user's runes of those ids taken; each gives the coins of
//                                its star (Core.Config.SELL_COIN_RUNE_STAR1..3: 100, 300, 1000; the star is the rune
//                                line's rare for a crafted rune, else its fever's, the "dragonList" line's 2nd field).
//                                The same reply with "crafts":[..]
//   *    /api/card/essence_sell  "targetIds": essence ids (the genus id, the line's 2nd field) - taken; each gives the
//                                coins of its rare (SELL_COIN_ESSENCE_STAR1..3: 100, 300, 1000). The same with "essences"
// The coins and souls are added to the user's; what is gone stays gone (the users file).
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		static readonly int[] RuneSellCoins = { 0, 100, 300, 1000 };

		object SellReply(string path, Dictionary<string, string> param, int uid, Dictionary<string, object> user)
		{
			if (path != "api/card/sell" && path != "api/card/rune_sell" && path != "api/card/essence_sell") return null;
			string ids;
			if (!param.TryGetValue(path == "api/card/sell" ? "targetCardIds" : "targetIds", out ids)) ids = string.Empty;
			HashSet<string> sold = new HashSet<string>(ids.Split(','));
			int coins = 0, souls = 0;
			Dictionary<string, object> reply = new Dictionary<string, object>() { { "respond", 1 }, { "user", user } };
			if (path == "api/card/sell")
			{
				// the stand-in keeps no ingredients, so "stackableMonsters" ("monsterId|count,...") sells none
				Dictionary<string, string[]> monsters = new Dictionary<string, string[]>();
				string[] lines;
				if (_data.TryGetValue("monsters", out lines)) foreach (string line in lines) monsters[line.Split('|')[0]] = line.Split('|');
				_cards[uid].RemoveAll(line => {
					string[] f = line.Split('|');
					string[] monster;
					if (!sold.Contains(f[0]) || !monsters.TryGetValue(f[1], out monster)) return false;
					coins += Field(monster, 20) + Field(monster, 21) * (Field(f, 3) - 1);
					souls += Field(monster, 64);
					return true;
				});
				reply["cards"] = _cards[uid];
			}
			else if (path == "api/card/rune_sell")
			{
				Dictionary<string, int> feverRares = new Dictionary<string, int>();
				string[] lines;
				if (_data.TryGetValue("dragonList", out lines)) foreach (string line in lines) feverRares[line.Split('|')[0]] = Field(line.Split('|'), 1);
				Crafts(uid).RemoveAll(line => {
					string[] f = line.Split('#');
					if (!sold.Contains(f[0])) return false;
					int star = Field(f, 4) == 1 ? Field(f, 5) : 0;
					if (Field(f, 4) != 1 && f.Length > 3) feverRares.TryGetValue(f[3], out star);
					coins += star >= 1 && star <= 3 ? RuneSellCoins[star] : 0;
					return true;
				});
				reply["crafts"] = Crafts(uid);
			}
			else
			{
				Essences(uid).RemoveAll(line => {
					string[] f = line.Split('#');
					if (f.Length < 2 || !sold.Contains(f[1])) return false;
					int rare = Field(f, 0);
					coins += rare >= 1 && rare <= 3 ? RuneSellCoins[rare] : 0;
					return true;
				});
				reply["essences"] = Essences(uid);
			}
			object had;
			user["coin"] = (user.TryGetValue("coin", out had) ? (int)had : 0) + coins;
			if (souls > 0) user["soul"] = (user.TryGetValue("soul", out had) ? (int)had : 0) + souls;
			reply["data"] = new Dictionary<string, object>() { { "totalSellCoin", coins } };
			return reply;
		}

		/// <summary>The whole number in a line's field (0 where it has none).</summary>
		static int Field(string[] fields, int index)
		{
			int value;
			return index < fields.Length && int.TryParse(fields[index], out value) ? value : 0;
		}
	}
}
