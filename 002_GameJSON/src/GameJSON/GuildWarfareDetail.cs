namespace GameJSON
{
	// Token: 0x020045B8 RID: 17848
	public partial class GuildWarfareDetail
	{
		// Token: 0x04017F73 RID: 98419
		public string displayName = string.Empty;

		// Token: 0x04017F74 RID: 98420
		public int nerfStartTime;

		// Token: 0x04017F75 RID: 98421
		public int nerfEndTime;

		// Token: 0x04017F76 RID: 98422
		public int nerfPercentage;

		// Token: 0x04017F77 RID: 98423
		public int staminaNormalCost = 1;

		// Token: 0x04017F78 RID: 98424
		public int staminaBonusCost = 2;

		// Token: 0x04017F79 RID: 98425
		public int staminaNormalTime = 1800;

		// Token: 0x04017F7A RID: 98426
		public int staminaBonusTime = 900;

		// Token: 0x04017F7B RID: 98427
		public string[] floorList;
	}
}
