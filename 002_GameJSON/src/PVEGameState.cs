/// <summary>
/// Where a single-player score battle is (RestoreGameplay.singlePlayerPVEState): none, playing,
/// ended.
/// </summary>
public enum PVEGameState
{
	SINGLE_NONE,
	SINGLE_PLAYING,
	SINGLE_END,
}
