/*
 * FloorScoreRewardInfo links a floor id to a reward string, which is empty by default.
 */
namespace GameJSON
{
	public class FloorScoreRewardInfo
	{
		public int floorId;
		public string reward = string.Empty;
	}
}
