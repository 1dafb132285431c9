namespace GameJSON
{
	// Token: 0x02004599 RID: 17817
	public class ArenaUser
	{
		// Token: 0x04017EAC RID: 98220
		public int helperCardId;

		// Token: 0x04017EAD RID: 98221
		public int level;

		// Token: 0x04017EAE RID: 98222
		public int exp;

		// Token: 0x04017EAF RID: 98223
		public int dailyBattleRemain;

		// Token: 0x04017EB0 RID: 98224
		public int rewardPoint;

		// Token: 0x04017EB1 RID: 98225
		public int rank;

		// Token: 0x04017EB2 RID: 98226
		public int rankScore;

		// Token: 0x04017EB3 RID: 98227
		public int rankScoreToNextRank;

		// Token: 0x04017EB4 RID: 98228
		public int winRatio;

		// Token: 0x04017EB5 RID: 98229
		public int masterCount;

		// Token: 0x04017EB6 RID: 98230
		public int battlePointDefault;

		// Token: 0x04017EB7 RID: 98231
		public int battlePointBuff;

		// Token: 0x04017EB8 RID: 98232
		public int[] talent;

		// Token: 0x04017EB9 RID: 98233
		public int playerRank;

		// Token: 0x04017EBA RID: 98234
		public ArenaStreak streak;

		// Token: 0x04017EBB RID: 98235
		public ArenaSubLevel subLevel;

		// Token: 0x04017EBC RID: 98236
		public int refreshRemain;
	}
}
