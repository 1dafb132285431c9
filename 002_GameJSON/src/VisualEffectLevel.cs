/// <summary>
/// The battle's name for the visual effect levels of Game.Config (Game.Config.VisualEffectLevel).
/// </summary>
public static class VisualEffectLevel
{
	public const Game.Config.VisualEffectLevel HIGH = Game.Config.VisualEffectLevel.High;
}
