// Stands in for the game's server: its floor calls (a piece of LocalGameServer).
//   *    /api/floor/helpers {"respond":1,"user":{...},"data":{"alluserList":[..]}} - the data set's "helpers" lines, the
//                           players offered as helpers ("uid|name|lastLogin|level|totalFriends|friendsCapacity|0|
//                           helperCardId|index|monsterId|level|skillLevel|refineLevel": the user, then the card lent)
//   *    /api/floor/enter   {"respond":1,"user":{...},"data":{"waves":[{"enemies":[{"monsterId":..,"level":..},..]},..],
//                           "floorHash":..}} - the floor's waves from the data set's "waves" lines of that floor, in
//                           order ("floorId|monsterId,monsterId,...|level", a monsterId followed by ":characteristic"
//                           for an enemy with that attribute id), for a floor of the "floors" lines; respond 0 for a
//                           floor not served. The floor's stamina (its "floors" line's 5th field) is taken from the
//                           user's; a new user starts with the stamina of level 1 in the patch's level table.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object FloorReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			if (path == "api/floor/helpers")
			{
				string[] helpers;
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "data", new Dictionary<string, object>() { { "alluserList", _data.TryGetValue("helpers", out helpers) ? helpers : new string[0] } } },
				};
			}
			if (path != "api/floor/enter") return null;
			string floorId;
			if (!param.TryGetValue("floorId", out floorId) || _Lines("floors", floorId).Count == 0)
			{
				return new Dictionary<string, object>() { { "respond", 0 } };
			}
			object stamina;
			user["currentStamina"] = (user.TryGetValue("currentStamina", out stamina) ? (int)stamina : 0) - int.Parse(_Lines("floors", floorId)[0][4]);
			List<object> waves = new List<object>();
			foreach (string[] wave in _Lines("waves", floorId))
			{
				List<object> enemies = new List<object>();
				foreach (string monsterId in wave[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] enemy = monsterId.Split(':');
					enemies.Add(new Dictionary<string, object>() {
						{ "monsterId", int.Parse(enemy[0]) },
						{ "characteristic", enemy.Length > 1 ? int.Parse(enemy[1]) : 0 },
						{ "level", wave.Length > 2 && wave[2].Length > 0 ? int.Parse(wave[2]) : 1 },
					});
				}
				waves.Add(new Dictionary<string, object>() { { "enemies", enemies } });
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() {
					{ "waves", waves },
					{ "floorHash", Guid.NewGuid().ToString("N") },
				} },
			};
		}

		/// <summary>The stamina of a level in the patch's level table ("level,exp,stamina,...").</summary>
		int LevelStamina(int level)
		{
			byte[] table;
			if (!PatchFiles().TryGetValue(StoredName("/_CSV/LevelSetting"), out table)) return 0;
			foreach (string line in Encoding.UTF8.GetString(table).Split('\n'))
			{
				string[] fields = line.Trim().Split(',');
				if (fields.Length > 2 && fields[0] == level.ToString()) return int.Parse(fields[2]);
			}
			return 0;
		}

		/// <summary>The lines of the table whose first field is key, split at '|', in order.</summary>
		List<string[]> _Lines(string table, string key)
		{
			List<string[]> found = new List<string[]>();
			string[] lines;
			if (!_data.TryGetValue(table, out lines)) return found;
			foreach (string line in lines)
			{
				string[] fields = line.Split('|');
				if (fields[0] == key && fields.Length > 1) found.Add(fields);
			}
			return found;
		}
	}
}
