/// <summary>"Any race": a rune limited to no race (compared with Rune.raceType).</summary>
public static class MasterRace {
	public const Monster.RacialType None = Monster.RacialType.NONE;
}
