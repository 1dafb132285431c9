namespace GameJSON
{
	// Token: 0x0200457C RID: 17788
	public class SinglePlayerPVERewardClaim : BaseJson
	{
		// Token: 0x04017DEB RID: 98283
		public SinglePlayerPVERewardClaim.Data data;

		// Token: 0x020087FC RID: 34812
		public class Data : BaseData
		{
			// Token: 0x0400B6A4 RID: 46756
			public int[] stackableMonsterIds;

			// Token: 0x0400B6A5 RID: 46757
			public SinglePlayerPVERewardItem item;
		}
	}
}
