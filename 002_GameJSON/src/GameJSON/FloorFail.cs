
/*
 * Holds the result of a failed floor: score, remaining HP, reward points and sub-level experience
 * gains.
 */
namespace GameJSON
{
	public class FloorFail : BaseJson
	{
		public Data data;
		
		//subclasses
		public new class Data : BaseData
		{
			public int totalScore;
			public int hpRemain;
			public int rewardPoint;
			public bool notRanked;
			public int rewardPointGain;
			public int subLevelExpGain;
			public int subLevelExpBonus;
			public int subLevelUp;
		}
	}
}
