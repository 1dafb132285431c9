// Stands in for the game's server: the user's runes (crafts; a piece of LocalGameServer). Every user has the runes of
// the "crafts" lines (data/crafts.txt, or SetData), in the form ObjectParser.ParseRune reads with '#'
// ("runeId#created#createType#feverId#craftType#..."; craftType 0: the rune is its fever's, the "dragonList" lines;
// 1: crafted from essences, with its own essence ids and slot rarities, the line's last two fields);
// the login and registration replies carry them as "crafts". A new user's second team has the first of them on its
// leader (LocalGameServer.Team.cs).
namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		string[] Crafts()
		{
			string[] lines;
			return _data.TryGetValue("crafts", out lines) ? lines : new string[0];
		}

		/// <summary>The rune id of the first "crafts" line (0: none).</summary>
		int FirstCraftId()
		{
			string[] crafts = Crafts();
			int id;
			return crafts.Length > 0 && int.TryParse(crafts[0].Split('#')[0], out id) ? id : 0;
		}
	}
}
