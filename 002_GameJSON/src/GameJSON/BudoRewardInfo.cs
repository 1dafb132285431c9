namespace GameJSON
{
	// Token: 0x0200464C RID: 18004
	public class BudoRewardInfo : BaseJson
	{
		// Token: 0x04018B2F RID: 100143
		public BudoRewardInfo.Data data;

		// Token: 0x02008871 RID: 34929
		public class Data
		{
			// Token: 0x04018AC4 RID: 100036
			public int currentScore;

			// Token: 0x04018ACC RID: 100044
			public BudoRewardItem[] rewardList;

			// Token: 0x04018AD4 RID: 100052
			public int[] stackableMonsterIds;

			// Token: 0x04018B43 RID: 100163
			public SinglePlayerPVERewardItem item;
		}
	}
}
