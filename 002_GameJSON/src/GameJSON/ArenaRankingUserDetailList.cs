namespace GameJSON
{
	// Token: 0x020045AD RID: 17837
	public class ArenaRankingUserDetailList : BaseJson
	{
		// Token: 0x04017F53 RID: 98387
		public ArenaRankingUserDetailList.Data data;

		// Token: 0x02008862 RID: 34914
		public class Data : BaseData
		{
			// Token: 0x0400BC3B RID: 48187
			public ArenaRankingUserDetails[] rankingUserDetails;
		}
	}
}
