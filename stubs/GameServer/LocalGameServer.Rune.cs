// Stands in for the game's server: the user's runes (crafts; a piece of LocalGameServer). A user gets the runes of
// the "crafts" lines (data/crafts.txt, or SetData) once, as it is made or first logs in, and keeps its own from then on
// (the users file), in the form ObjectParser.ParseRune reads with '#'
// ("runeId#created#createType#feverId#craftType#..."; craftType 0: the rune is its fever's, the "dragonList" lines;
// 1: crafted from essences, with its own essence ids and slot rarities, the line's last two fields);
// the login and registration replies carry them as "crafts". A new user's second team has the first of them on its
// leader (LocalGameServer.Team.cs).
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		readonly Dictionary<int, List<string>> _crafts = new Dictionary<int, List<string>>();

		List<string> Crafts(int uid)
		{
			string[] lines;
			if (!_crafts.ContainsKey(uid)) _crafts[uid] = new List<string>(_data.TryGetValue("crafts", out lines) ? lines : new string[0]);
			return _crafts[uid];
		}

		/// <summary>The rune id of the user's first rune (0: none).</summary>
		int FirstCraftId(int uid)
		{
			List<string> crafts = Crafts(uid);
			int id;
			return crafts.Count > 0 && int.TryParse(crafts[0].Split('#')[0], out id) ? id : 0;
		}
	}
}
