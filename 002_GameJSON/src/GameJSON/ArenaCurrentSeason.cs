namespace GameJSON
{
	// Token: 0x020045B1 RID: 17841
	public class ArenaCurrentSeason
	{
		// Token: 0x04017F60 RID: 98400
		public int rank;

		// Token: 0x04017F61 RID: 98401
		public int playerRank;

		// Token: 0x04017F62 RID: 98402
		public ArenaReward[] rewardList;
	}
}
