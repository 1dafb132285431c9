namespace GameJSON
{
	// Token: 0x020045AA RID: 17834
	public class ArenaFloorComplete : BaseData
	{
		// Token: 0x04017F40 RID: 98368
		public ArenaUser arenauser;

		public ArenaFloorComplete.Data data;

		// Token: 0x02008860 RID: 34912
		public class Data
		{
			// Token: 0x0400BC37 RID: 48183
			public int floorRank;

			// Token: 0x0400BC38 RID: 48184
			public int totalScore;

			// Token: 0x0400BC39 RID: 48185
			public int hpRemain;
		}
	}
}
