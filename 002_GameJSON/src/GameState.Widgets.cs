/// <summary>
/// The battle states as the boss and skill scripts name them, for comparing with RestoreGameplay.gameState:
/// still playing (ACTIVE, Playing, normal, NORMAL: the run is going on), won (Victory), lost (LOSE). The values
/// are RestoreGameplay.GameState's.
/// </summary>
public static class GameState {
	public const int ACTIVE = RestoreGameplay.GameState.ON_GAME;
	public const int Playing = RestoreGameplay.GameState.ON_GAME;
	public const int normal = RestoreGameplay.GameState.ON_GAME;
	public const int NORMAL = RestoreGameplay.GameState.ON_GAME;
	public const int Victory = RestoreGameplay.GameState.VICTORY;
	public const int LOSE = RestoreGameplay.GameState.GAME_OVER;
}
