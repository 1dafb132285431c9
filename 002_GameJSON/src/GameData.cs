/// <summary>
/// Game-wide constants of the battle restore and the daily announcement board.
/// </summary>
public static class GameData
{
	/// <summary>Where a restored battle resumes (compared with RestoreGameplay.gameState).</summary>
	public static class GameStateAfterRestore
	{
		public const int OnWalk = 0;
		public const int OnBattle = 1;
	}

	/// <summary>The kinds of entries on the daily announcement board.</summary>
	public enum AnnoucementType
	{
		NONE = 0,
		OP = 1,
		ACTIVITY = 2,
		NEWS = 3,
		COMEBACK = 4,
		SEARCH = 5,
		DRAW = 6,
		WORLD = 7,
		EVENT = 8,
		PURCHASE = 9,
	}
}
