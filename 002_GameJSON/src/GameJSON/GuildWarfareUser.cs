namespace GameJSON
{
	// Token: 0x020045B9 RID: 17849
	public class GuildWarfareUser
	{
		// Token: 0x04017F7D RID: 98429
		public int guildScore;

		// Token: 0x04017F7E RID: 98430
		public int guildRank;

		// Token: 0x04017F7F RID: 98431
		public int bonusEndTime;

		// Token: 0x04017F80 RID: 98432
		public int battleEndTime;

		// Token: 0x04017F81 RID: 98433
		public bool inBonusMode;

		// Token: 0x04017F82 RID: 98434
		public int userGroup;

		// Token: 0x04017F83 RID: 98435
		public int selfScore;

		// Token: 0x04017F84 RID: 98436
		public int selfRank;

		// Token: 0x04017F85 RID: 98437
		public int lastStaminaUseTime = -1;

		// Token: 0x04017F86 RID: 98438
		public int[] raidFloorIds;

		// Token: 0x04017F87 RID: 98439
		public int[] limitedAttackMonsters;

		// Token: 0x04017F88 RID: 98440
		public int attackWavePoint;

		// Token: 0x04017F89 RID: 98441
		public int defenseBaseScore;

		// Token: 0x04017F8A RID: 98442
		public int defenseDamagePoint;
	}
}
