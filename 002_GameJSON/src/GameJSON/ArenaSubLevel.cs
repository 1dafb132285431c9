namespace GameJSON
{
	// Token: 0x0200459B RID: 17819
	public class ArenaSubLevel
	{
		// Token: 0x04017EC1 RID: 98241
		public int level;

		// Token: 0x04017EC2 RID: 98242
		public int exp;

		// Token: 0x04017EC3 RID: 98243
		public int arenaDanRequiredEXP = 25000;

		// Token: 0x04017EC4 RID: 98244
		public int challengeEnterRemain;

		// Token: 0x04017EC5 RID: 98245
		public int challengeStartTime;

		// Token: 0x04017EC6 RID: 98246
		public int challengeEndTime;

		// Token: 0x04017ECA RID: 98250
		public int retryTicket;
	}
}
