namespace GameJSON
{
	// Token: 0x0200464E RID: 18006
	public class PurchasePackageClaim : BaseJson
	{
		// Token: 0x04017FC7 RID: 98503
		public PurchasePackageClaim.Data data;

		// Token: 0x04017FC8 RID: 98504
		public ArenaUser arenaUser;

		// Token: 0x02008872 RID: 34930
		public class Data : BaseData
		{
			// Token: 0x04019145 RID: 102725
			public string packageClaimAll = string.Empty;

			// Token: 0x04019146 RID: 102726
			public int[] cardIds;

			// Token: 0x04019147 RID: 102727
			public int claimedSoul;

			// Token: 0x04019148 RID: 102728
			public int diamondCompensated;

			// Token: 0x04019149 RID: 102729
			public int claimed;

			// Token: 0x0401914A RID: 102730
			public int[] stackableMonsterIds;

			// Token: 0x0401914B RID: 102731
			public int[] extraStackableMonsterId;

			// Token: 0x0401914C RID: 102732
			public int cardCompensated;

			// Token: 0x0401914D RID: 102733
			public int claimedItemCount;

			// Token: 0x0401914E RID: 102734
			public int claimedAmount;
		}
	}
}
