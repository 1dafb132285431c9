/// <summary>
/// The game's configuration scope that the arena screens import GameStat from (they alias
/// the name but use none of its members).
/// </summary>
public static class TOSGameConfig
{
	/// <summary>
	/// A game statistic as the arena screens name it (no member is used).
	/// </summary>
	public class GameStat
	{
	}
}
