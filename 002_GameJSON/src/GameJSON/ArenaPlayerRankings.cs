namespace GameJSON
{
	// Token: 0x020045AF RID: 17839
	public class ArenaPlayerRankings : BaseJson
	{
		// Token: 0x04017F5E RID: 98398
		public ArenaPlayerRankings.Data data;

		// Token: 0x04017F5F RID: 98399
		public ArenaUser arenaUser;

		// Token: 0x02008863 RID: 34915
		public class Data : BaseData
		{
			// Token: 0x0400BC3C RID: 48188
			public ArenaRankingUserDetails[] rankingUserDetails;

			// Token: 0x0400BC3D RID: 48189
			public ArenaRankingUserDetails personalRank;
		}
	}
}
