// Stands in for the game's server: its budo battle calls (a piece of LocalGameServer). The tournament is the data set's
// "budo" line ("rewardEnable|battleEnable|started|imgUrl|message", flags 1/0; no line: no tournament), its bracket the
// "budoFloors" lines ("id|floorId|displayName|winCount": the bracket slot, from 1, which the client takes as the index of
// its participant; one of the "floors" lines, the opponent; and the bouts the slot has won, the other bouts' results as
// the data set gives them). The user's own slot (id 0) is kept with the user: the name given ("budoName") and the bouts
// won ("budoWins"). The user's next bout is the floor of the lowest slot at the user's wins.
//        /api/user/login's data "budoBattle" {"rewardEnable":..,"battleEnable":..,"started":..,"imgUrl":..,"message":..}
//   *    /api/floor/budobattle         {"respond":1,"user":{...},"data":{"enable":..,"score":0,"announcementMessage":..,
//                                      "floorEnterMonsterIds":[],"budoFloorInfo":[..]}} - the user's own slot (id 0, no
//                                      floor, its name, its wins), then the "budoFloors" lines
//   *    /api/floor/budobattle/name    the posted "name" is the user's slot's name; the user's box gets a card of each
//                                      "budoCards" line ("monsterId|level") whose monster it has none of (the team screen
//                                      takes five monsters, each once: BudoBattleManager.ValidateTeam), the next card ids;
//                                      the reply is floor/budobattle's with the user's cards ("cards")
//   *    /api/floor/budobattle/helpers {"respond":1,"user":{...},"data":{"alluserList":[..]}} - the players offered as
//                                      helpers on a budo floor: the data set's "helpers" lines (LocalGameServer.Floor.cs)
//   *    /api/floor/budoenter          floor/enter's reply for the floor (LocalGameServer.Floor.cs: its waves, its
//                                      stamina taken), and the join's multiplay stamina taken: the floor's own (its
//                                      "floors" line's 29th field), or 1 where that is 0 (the client's mpStaminaForJoin,
//                                      which no reply sets)
// floor/complete of the user's next bout adds a win; a budo floor's complete reply carries the bracket (BudoComplete).
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object BudoReply(string path, Dictionary<string, string> param, int uid, Dictionary<string, object> user)
		{
			if (path == "api/floor/budobattle" || path == "api/floor/budobattle/name")
			{
				string[] budo = _data.TryGetValue("budo", out budo) && budo.Length > 0 ? budo[0].Split('|') : new[] { "0", "0", "0", "", "" };
				string name;
				if (path == "api/floor/budobattle/name")
				{
					user["budoName"] = param.TryGetValue("name", out name) ? name : string.Empty;
					BudoCards(uid);
				}
				Dictionary<string, object> reply = new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "enable", budo[1] == "1" }, { "score", 0 }, { "announcementMessage", budo[4] },
						{ "floorEnterMonsterIds", new int[0] }, { "budoFloorInfo", Bracket(user) } } },
				};
				if (path == "api/floor/budobattle/name") reply["cards"] = _cards[uid];
				return reply;
			}
			if (path == "api/floor/budoenter")
			{
				object reply = FloorReply("api/floor/enter", param, user);
				string floorId;
				param.TryGetValue("floorId", out floorId);
				if ((int)((Dictionary<string, object>)reply)["respond"] == 1)
				{
					string[] floor = _Lines("floors", floorId)[0];
					int cost = floor.Length > 28 && floor[28].Length > 0 && int.Parse(floor[28]) > 0 ? int.Parse(floor[28]) : 1;
					object stamina;
					user["currentMultiplayStamina"] = (user.TryGetValue("currentMultiplayStamina", out stamina) ? (int)stamina : 0) - cost;
				}
				return reply;
			}
			if (path != "api/floor/budobattle/helpers") return null;
			string[] helpers;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "alluserList", _data.TryGetValue("helpers", out helpers) ? helpers : new string[0] } } },
			};
		}

		// the bracket: the user's own slot, then the "budoFloors" lines
		List<object> Bracket(Dictionary<string, object> user)
		{
			object name, wins;
			List<object> bracket = new List<object>() { new Dictionary<string, object>() { { "id", 0 }, { "floorId", -1 },
				{ "displayName", user.TryGetValue("budoName", out name) ? name : string.Empty }, { "winCount", user.TryGetValue("budoWins", out wins) ? wins : 0 } } };
			string[] floors;
			foreach (string line in _data.TryGetValue("budoFloors", out floors) ? floors : new string[0])
			{
				string[] f = line.Split('|');
				bracket.Add(new Dictionary<string, object>() { { "id", int.Parse(f[0]) }, { "floorId", int.Parse(f[1]) }, { "displayName", f[2] }, { "winCount", int.Parse(f[3]) } });
			}
			return bracket;
		}

		// a card of each "budoCards" monster the user has none of, with the next card ids, in the card line form
		void BudoCards(int uid)
		{
			string[] lines;
			if (!_data.TryGetValue("budoCards", out lines)) return;
			int next = 1;
			foreach (string card in _cards[uid]) next = System.Math.Max(next, int.Parse(card.Split('|')[0]) + 1);
			foreach (string line in lines)
			{
				string[] f = line.Split('|');
				if (_cards[uid].Exists(card => card.Split('|')[1] == f[0])) continue;
				_cards[uid].Add(next++ + "|" + f[0] + "|0|" + f[1] + "|1|" + System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			}
		}

		// floor/complete of a budo floor (one of the "budoFloors" lines'): the user's next bout won adds a win; the
		// bracket as it stands then (null: no budo floor)
		List<object> BudoComplete(string floorId, Dictionary<string, object> user)
		{
			string[] floors;
			if (!_data.TryGetValue("budoFloors", out floors)) return null;
			object kept;
			int wins = user.TryGetValue("budoWins", out kept) ? (int)kept : 0;
			int next = int.MaxValue;
			string nextFloor = null;
			bool budo = false;
			foreach (string line in floors)
			{
				string[] f = line.Split('|');
				budo |= f[1] == floorId;
				if (int.Parse(f[3]) == wins && int.Parse(f[0]) < next)
				{
					next = int.Parse(f[0]);
					nextFloor = f[1];
				}
			}
			if (!budo) return null;
			if (nextFloor == floorId) user["budoWins"] = wins + 1;
			return Bracket(user);
		}

		// the login's budo tournament state, from the "budo" line (none: null)
		object BudoLogin()
		{
			string[] budo;
			if (!_data.TryGetValue("budo", out budo) || budo.Length == 0) return null;
			string[] f = budo[0].Split('|');
			return new Dictionary<string, object>() { { "rewardEnable", f[0] == "1" }, { "battleEnable", f[1] == "1" }, { "started", f[2] == "1" },
				{ "imgUrl", f[3] }, { "message", f[4] } };
		}
	}
}
