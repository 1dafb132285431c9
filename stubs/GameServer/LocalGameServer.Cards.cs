// Stands in for the game's server: the user's box beside its starting card, and the marks it keeps on its cards (a piece
// of LocalGameServer). A new user also gets the cards of the "userCards" lines (data/userCards.txt, or SetData) once, in
// the card line form "cardId|monsterId|exp|level|skillLevel|created" (ids from 2), added to its cards as it is made where
// it lacks them (a line whose monster is not in the "monsters" lines is left out); it keeps its own from then on. The
// bookmarks and locked cards a call posts ("bookmarks", "stickyCards": "id,id,...", as the client keeps them on the
// device) are kept on the user, as "bookmarks" and "stickyCards".
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		/// <summary>The "userCards" lines the user's cards lack (by card id) added to them.</summary>
		void GiveUserCards(int uid)
		{
			string[] lines, monsters;
			if (!_data.TryGetValue("userCards", out lines)) lines = new string[0];
			if (!_data.TryGetValue("monsters", out monsters)) monsters = new string[0];
			HashSet<string> known = new HashSet<string>(), held = new HashSet<string>();
			foreach (string line in monsters) known.Add(line.Split('|')[0]);
			foreach (string line in _cards[uid]) held.Add(line.Split('|')[0]);
			foreach (string line in lines)
			{
				string[] fields = line.Split('|');
				if (fields.Length > 1 && known.Contains(fields[1]) && held.Add(fields[0])) _cards[uid].Add(line);
			}
		}

		void KeepMarks(Dictionary<string, string> param, Dictionary<string, object> user)
		{
			string marks;
			if (param.TryGetValue("bookmarks", out marks)) user["bookmarks"] = marks;
			if (param.TryGetValue("stickyCards", out marks)) user["stickyCards"] = marks;
		}
	}
}
