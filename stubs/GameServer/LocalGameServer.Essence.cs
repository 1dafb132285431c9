// Stands in for the game's server: the user's rune essences (a piece of LocalGameServer). A user gets the essences of
// the "essences" lines (data/essences.txt, or SetData) once, as it is made or first logs in, and keeps its own from then
// on (the users file), in the form ObjectParser.ParseRuneEssenceGenus reads with '#'
// ("rare#genusId#skillType#created#craftId#skillValue"); the login and registration replies carry them as "essences".
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		readonly Dictionary<int, List<string>> _essences = new Dictionary<int, List<string>>();

		List<string> Essences(int uid)
		{
			string[] lines;
			if (!_essences.ContainsKey(uid)) _essences[uid] = new List<string>(_data.TryGetValue("essences", out lines) ? lines : new string[0]);
			return _essences[uid];
		}
	}
}
