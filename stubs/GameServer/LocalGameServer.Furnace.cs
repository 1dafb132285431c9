// Stands in for the game's server: the rune furnaces, and the monsters a user has seen (a piece of LocalGameServer).
// The login's "appearedMonsterIds" (its data) are the monsters the user has seen: its cards' monsters, and the enemies
// of the "waves" lines of each floor it has entered (floor/enter, budoenter, multiplay/enter, guild/warfare/enter),
// kept on the user ("seenMonsters": "id,id,...").
//   *    /api/card/craft_preview     {"respond":1,"user":{...},"data":{"rareRate":[{"rare":..,"rate":100}],
//                                    "feverTypeRate":[{"type":..,"rate":100}]}} - what a merge of the materials gives
//   *    /api/card/craft_merge       {"respond":1,"user":{...},"crafts":[...],"essences":[...],"data":{"targetType":0,
//                                    "targetId":..}} - the materials gone from the user (a rune from its teams too),
//                                    the merge's rune added
//   *    /api/card/craftweapon_preview {"respond":1,"user":{...},"data":{"outputFeverId":..}}
//   *    /api/card/craftweapon_merge   {"respond":1,"user":{...},"crafts":[...],"data":{"outputCraftId":..}}
// The materials are posted as "sourceType" (0: a rune, 1: an essence, one per id) and "sourceIds" (a rune's runeId,
// an essence's genusId: the ids the client keeps them by), or "sourceCraftIds" (runes) beside "sourceCardId" (the
// card the equipment is for, kept). The rule of the merge: its rarity is the materials' highest (a crafted rune's
// own "rare" field, a fever rune's its fever's, the "dragonList" line's 2nd field; an essence's its 1st field); the
// merge gives a new rune (id one past the user's highest, createType 1, craftType 0) of the first "dragonList" fever
// of the highest rarity up to that one, so the preview tells that rarity and that fever's type (its line's 9th field)
// at 100 %. A material the user lacks, or no such fever, answers respond 0; the essence a merge of targetType 1 would
// make (its preview is card/essence_preview) is not served: respond 0, and "targetRare" (an essence's rarity) bears on
// none of these.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object FurnaceReply(string path, Dictionary<string, string> param, int uid, Dictionary<string, object> user)
		{
			if (path != "api/card/craft_preview" && path != "api/card/craft_merge" && path != "api/card/craftweapon_preview"
				&& path != "api/card/craftweapon_merge") return null;
			bool weapon = path.StartsWith("api/card/craftweapon_");
			string ids, types, target;
			param.TryGetValue(weapon ? "sourceCraftIds" : "sourceIds", out ids);
			param.TryGetValue("sourceType", out types);
			string[] idList = (ids ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
			string[] typeList = (types ?? string.Empty).Split(',');
			// the user's lines of the materials, in order (a rune's line, an essence's line)
			List<string> runes = new List<string>(), essences = new List<string>();
			int rare = 0;
			for (int i = 0; i < idList.Length; i++)
			{
				bool essence = !weapon && i < typeList.Length && typeList[i] == "1";
				string line = (essence ? Essences(uid) : Crafts(uid)).Find(l => l.Split('#')[essence ? 1 : 0] == idList[i]);
				if (line == null) return new Dictionary<string, object>() { { "respond", 0 } };
				(essence ? essences : runes).Add(line);
				rare = Math.Max(rare, essence ? int.Parse(line.Split('#')[0]) : RuneRare(line));
			}
			string[] fever = idList.Length == 0 || (param.TryGetValue("targetType", out target) && target != "0") ? null : FirstFever(rare);
			if (fever == null) return new Dictionary<string, object>() { { "respond", 0 } };
			object data;
			if (path == "api/card/craft_preview")
				data = new Dictionary<string, object>() {
					{ "rareRate", new object[] { new Dictionary<string, object>() { { "rare", rare }, { "rate", 100 } } } },
					{ "feverTypeRate", new object[] { new Dictionary<string, object>() { { "type", int.Parse(fever[8]) }, { "rate", 100 } } } },
				};
			else if (path == "api/card/craftweapon_preview") data = new Dictionary<string, object>() { { "outputFeverId", int.Parse(fever[0]) } };
			else
			{
				int id = 0;
				foreach (string line in Crafts(uid)) id = Math.Max(id, int.Parse(line.Split('#')[0]));
				id++;
				foreach (string line in runes) Crafts(uid).Remove(line);
				// a rune merged leaves the teams that held it (their rune places, LocalGameServer.Team.cs)
				List<string> gone = runes.ConvertAll(line => line.Split('#')[0]);
				object teams;
				if (user.TryGetValue("teams", out teams) && teams is string)
					user["teams"] = string.Join(";", Array.ConvertAll(((string)teams).Split(';'), team => {
						string[] parts = team.Split('|');
						if (parts.Length > 1) parts[1] = string.Join(",", Array.ConvertAll(parts[1].Split(','), rune => gone.Contains(rune) ? "0" : rune));
						return string.Join("|", parts);
					}));
				foreach (string line in essences) Essences(uid).Remove(line);
				Crafts(uid).Add(id + "#" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "#1#" + fever[0] + "#0");
				data = weapon ? new Dictionary<string, object>() { { "outputCraftId", id } }
					: new Dictionary<string, object>() { { "targetType", 0 }, { "targetId", id } };
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "crafts", Crafts(uid) },
				{ "essences", Essences(uid) },
				{ "data", data },
			};
		}

		/// <summary>A floor entered (floor/enter, budoenter, multiplay/enter, guild/warfare/enter): its waves' enemies seen.</summary>
		object SeenReply(string path, Dictionary<string, string> param, int uid)
		{
			string floorId;
			if (!(path.EndsWith("/enter") || path == "api/floor/budoenter") || !param.TryGetValue("floorId", out floorId)) return null;
			List<string> seen = new List<string>(Seen(uid).ConvertAll(id => id.ToString()));
			foreach (string[] wave in _Lines("waves", floorId))
				foreach (string enemy in wave[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
					if (!seen.Contains(enemy.Split(':')[0])) seen.Add(enemy.Split(':')[0]);
			_users[uid]["seenMonsters"] = string.Join(",", seen);
			return null;
		}

		/// <summary>The monsters the user has seen: its cards' and the kept ones.</summary>
		List<int> Seen(int uid)
		{
			object kept;
			List<int> seen = new List<int>();
			foreach (string id in (_users[uid].TryGetValue("seenMonsters", out kept) ? (string)kept : string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
				seen.Add(int.Parse(id));
			foreach (string line in _cards[uid])
				if (!seen.Contains(int.Parse(line.Split('|')[1]))) seen.Add(int.Parse(line.Split('|')[1]));
			return seen;
		}

		/// <summary>A rune line's rarity: a crafted rune's own, a fever rune's its fever's (0: none known).</summary>
		int RuneRare(string line)
		{
			string[] fields = line.Split('#');
			if (fields.Length > 5 && fields[4] == "1") return int.Parse(fields[5]);
			string[] fevers;
			if (_data.TryGetValue("dragonList", out fevers))
				foreach (string each in fevers)
					if (each.Split('|')[0] == fields[3]) return int.Parse(each.Split('|')[1]);
			return 0;
		}

		/// <summary>The first "dragonList" line of the highest rarity up to rare, as fields (null: none).</summary>
		string[] FirstFever(int rare)
		{
			string[] fevers, best = null;
			if (_data.TryGetValue("dragonList", out fevers))
				foreach (string each in fevers)
				{
					string[] fields = each.Split('|');
					int r = int.Parse(fields[1]);
					if (r <= rare && (best == null || r > int.Parse(best[1]))) best = fields;
				}
			return best;
		}
	}
}
