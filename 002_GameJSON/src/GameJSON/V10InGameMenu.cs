
/*
 * Holds single-player PVE data: a floor-complete score and share image, plus a timed bonus monster
 * list.
 */
namespace GameJSON
{
	public class SinglePlayerPVEFloorCompleteData 
	{
		public int score;
		public string shareImgUrl = string.Empty;
	}

	public class SinglePlayerPVEBonus
	{
		public int bonusStartTime;
		public int bonusEndTime;
		public int[] bonusMonsterIds;
		public int bonusBase;
	}

	
}
