/// <summary>
/// Game modes of the multiplayer rooms as the lobby header names them: the championship is the
/// ranked mode.
/// </summary>
public static class TOSGameMode
{
	public const MPGame.GameMode NORMAL = MPGame.GameMode.Normal;
	public const MPGame.GameMode CHAMPIONSHIP = MPGame.GameMode.Ranking;
}
