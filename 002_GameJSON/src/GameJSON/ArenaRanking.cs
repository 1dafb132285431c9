namespace GameJSON
{
	// Token: 0x020045AC RID: 17836
	public class ArenaRanking
	{
		// Token: 0x04017F42 RID: 98370
		public int arenaId;

		// Token: 0x04017F43 RID: 98371
		public int masterUid;

		// Token: 0x04017F44 RID: 98372
		public string arenaName = string.Empty;

		// Token: 0x04017F45 RID: 98373
		public int masterIcon;

		// Token: 0x04017F46 RID: 98374
		public int type;

		// Token: 0x04017F47 RID: 98375
		public int generation;

		// Token: 0x04017F48 RID: 98376
		public int playerRank;

		// Token: 0x04017F49 RID: 98377
		public int playerScore;

		// Token: 0x04017F4A RID: 98378
		public int completeTime;

		// Token: 0x04017F4B RID: 98379
		public int hp;

		// Token: 0x04017F4C RID: 98380
		public int expire;

		// Token: 0x04017F4D RID: 98381
		public int masterRank;

		// Token: 0x04017F4E RID: 98382
		public ArenaRankingUserDetails[] rankingUserDetails;
	}
}
