namespace GameJSON
{
	// Token: 0x020045A7 RID: 17831
	public class ArenaUserData
	{
		// Token: 0x04017F24 RID: 98340
		public bool challengeEnable;

		// Token: 0x04017F25 RID: 98341
		public string seasonChangeMsg = string.Empty;

		// Token: 0x04017F26 RID: 98342
		public int[] attackMonsters;

		// Token: 0x04017F27 RID: 98343
		public int[] defenseMonsters;

		// Token: 0x04017F28 RID: 98344
		public ArenaBuffedMonster[] buff;

		// Token: 0x04017F29 RID: 98345
		public string[] bossSkills;

		// Token: 0x04017F2A RID: 98346
		public ArenaLimitations limitations;

		// Token: 0x04017F2B RID: 98347
		public int detailedRank;

		// Token: 0x04017F2C RID: 98348
		public int previousRank;

		// Token: 0x04017F2D RID: 98349
		public int previousDetailedRank;

		// Token: 0x04017F2E RID: 98350
		public bool seasonStart;

		// Token: 0x04017F2F RID: 98351
		public bool rewardAvailable;
	}
}
