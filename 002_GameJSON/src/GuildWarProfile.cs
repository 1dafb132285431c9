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

	public int totalCompletedFloorCount
	{
		get
		{
			int total = 0;
			foreach (int count in _completedFloors.Values)
			{
				total += count;
			}
			return total;
		}
	}
}
