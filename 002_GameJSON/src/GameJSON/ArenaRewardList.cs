namespace GameJSON
{
	// Token: 0x020045B2 RID: 17842
	public class ArenaRewardList : BaseJson
	{
		// Token: 0x04017F64 RID: 98404
		public ArenaRewardList.Data data;

		// Token: 0x02008864 RID: 34916
		public class Data : BaseData
		{
			// Token: 0x0400BC3E RID: 48190
			public ArenaReward lastSeason;

			// Token: 0x0400BC3F RID: 48191
			public ArenaCurrentSeason currentSeason;
		}
	}
}
