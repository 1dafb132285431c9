// Stands in for the game's server: the world map's slot machine and the profile's wallpapers (a piece of LocalGameServer).
// A user's attempts are its "worldmapSlotMachineData" ({"worldmapSlotMachineCount":..,"completeMissionId":[..]}; a new
// user's from the data set's "newUser" line, LocalGameServer.Starting.cs). A draw takes one attempt and gives one of the
// data set's "slotMachine" lines, picked at random: "pattern|type|value|qty" (the three icons, 1-9 as the machine numbers
// them; the reward's TOS.RewardType, value and quantity). A reward of diamonds (1) or coins (2) is added to the user's, its
// value the amount; a card (3) of monster <value> is added to the user's cards.
//   *    /api/user/worldmapslotmachinedraw  {"respond":1,"user":{..},"cards":[..],"data":{"rewards":[{"type":..,"value":"..","qty":..}],
//                                           "displayPattern":[..]}}; with no attempt left respond 0 and nothing drawn
// The wallpapers a user has collected are the data set's "wallpapers" lines (their ids), the login's "collectedWallpaper".
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		readonly Random _slotMachine = new Random();

		object SlotMachineReply(string path, Dictionary<string, object> user)
		{
			if (path != "api/user/worldmapslotmachinedraw") return null;
			object data;
			string[] lines;
			int count = user.TryGetValue("worldmapSlotMachineData", out data) ? JsonSerializer.SerializeToElement(data).GetProperty("worldmapSlotMachineCount").GetInt32() : 0;
			if (count <= 0 || !_data.TryGetValue("slotMachine", out lines) || lines.Length == 0) return new Dictionary<string, object>() { { "respond", 0 } };
			string[] drawn = lines[_slotMachine.Next(lines.Length)].Split('|');
			user["worldmapSlotMachineData"] = new Dictionary<string, object>() {
				{ "worldmapSlotMachineCount", count - 1 },
				{ "completeMissionId", JsonSerializer.SerializeToElement(data).GetProperty("completeMissionId") },
			};
			int type = int.Parse(drawn[1]), qty = int.Parse(drawn[3]);
			if (type == 1 || type == 2)
			{
				string field = type == 1 ? "diamond" : "coin";
				object had;
				user[field] = (user.TryGetValue(field, out had) ? Convert.ToInt32(had) : 0) + int.Parse(drawn[2]) * qty;
			}
			else if (type == 3)
			{
				List<string> cards = _cards[(int)user["uid"]];
				int cardId = 1;
				foreach (string line in cards) cardId = Math.Max(cardId, int.Parse(line.Split('|')[0]) + 1);
				for (int i = 0; i < qty; i++) cards.Add((cardId + i) + "|" + drawn[2] + "|0|1|1|" + DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "cards", _cards[(int)user["uid"]] },
				{ "data", new Dictionary<string, object>() {
					{ "rewards", new[] { new Dictionary<string, object>() { { "type", type }, { "value", drawn[2] }, { "qty", qty } } } },
					{ "displayPattern", Array.ConvertAll(drawn[0].Split(','), int.Parse) },
				} },
			};
		}

		int[] Wallpapers()
		{
			string[] lines;
			return Array.ConvertAll(_data.TryGetValue("wallpapers", out lines) ? lines : new string[0], int.Parse);
		}
	}
}
