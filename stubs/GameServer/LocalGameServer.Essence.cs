// Stands in for the game's server: the user's rune essences (a piece of LocalGameServer). Every user has the essences of
// the "essences" lines (data/essences.txt, or SetData), in the form ObjectParser.ParseRuneEssenceGenus reads with '#'
// ("rare#genusId#skillType#created#craftId#skillValue"); the login and registration replies carry them as "essences".
namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		string[] Essences()
		{
			string[] lines;
			return _data.TryGetValue("essences", out lines) ? lines : new string[0];
		}
	}
}
