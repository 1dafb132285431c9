/// <summary>
/// Flags for PuzzleGem.UpdateAppearance telling which part of a gem's look to refresh; change is
/// the refresh after the gem's element (and level) changed, the most used flag (64).
/// </summary>
[System.Flags]
public enum HashTagToAppearance
{
	none = 0,
	change = 64,
}
