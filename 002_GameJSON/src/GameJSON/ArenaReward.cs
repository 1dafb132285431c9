namespace GameJSON
{
	// Token: 0x020045B0 RID: 17840
	public class ArenaReward : BaseJson
	{
		// Token: 0x04017F65 RID: 98405
		public int rank;

		// Token: 0x04017F66 RID: 98406
		public int playerRank;

		// Token: 0x04017F67 RID: 98407
		public int score;

		// Token: 0x04017F68 RID: 98408
		public Reward[] standardReward;

		// Token: 0x04017F69 RID: 98409
		public Reward[] chestReward;

		// Token: 0x04017F6A RID: 98410
		public int claimed;
	}
}
