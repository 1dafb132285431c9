namespace GameJSON
{
	// Token: 0x020045AE RID: 17838
	public class ArenaRankingUserDetails
	{
		// Token: 0x04017F54 RID: 98388
		public int uid;

		// Token: 0x04017F55 RID: 98389
		public string name = string.Empty;

		// Token: 0x04017F56 RID: 98390
		public int icon;

		// Token: 0x04017F57 RID: 98391
		public int playerRank;

		// Token: 0x04017F58 RID: 98392
		public int rank;

		// Token: 0x04017F59 RID: 98393
		public int score;

		// Token: 0x04017F5A RID: 98394
		public int maxBattlePoint;

		// Token: 0x04017F5B RID: 98395
		public string team = string.Empty;
	}
}
