namespace GameJSON
{
	// Token: 0x020045B5 RID: 17845
	public class ArenaBestScore : BaseJson
	{
		// Token: 0x04017F6F RID: 98415
		public ArenaBestScore.Data data;

		// Token: 0x04017F70 RID: 98416
		public ArenaUser arenaUser;

		// Token: 0x02008867 RID: 34919
		public class Data : BaseData
		{
			// Token: 0x0400BC45 RID: 48197
			public int[] bestScoreList;
		}
	}
}
