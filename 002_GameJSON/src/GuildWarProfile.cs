using System.Collections.Generic;

/// <summary>
/// What a guild war profile counts: the floors completed per difficulty.
/// </summary>
public abstract class GuildWarProfile
{
	private readonly Dictionary<GuildWarController.FloorDifficulty, int> _completedFloors = new Dictionary<GuildWarController.FloorDifficulty, int>();

	public void SetCompletedFloorCountWithDifficulty(GuildWarController.FloorDifficulty difficulty, int count)
	{
		_completedFloors[difficulty] = count;
	}
}
