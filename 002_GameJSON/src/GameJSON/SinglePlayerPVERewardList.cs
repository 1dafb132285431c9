namespace GameJSON
{
	// Token: 0x0200457A RID: 17786
	public class SinglePlayerPVERewardList : BaseJson
	{
		// Token: 0x04017DEA RID: 98282
		public SinglePlayerPVERewardList.Data data;

		// Token: 0x020087FB RID: 34813
		public class Data : BaseData
		{
			// Token: 0x0400B6A6 RID: 46758
			public int currentScore;

			// Token: 0x0400B6A7 RID: 46759
			public SinglePlayerPVERewardItem[] rewardList;
		}
	}
}
