/// <summary>The RestoreGameplay.gameState values the treasure display checks.</summary>
public static class Gamestate
{
	public const int BATTLE = RestoreGameplay.GameState.Battle;
	public const int RETRY_BATTLE = RestoreGameplay.GameState.RETRY;
}
