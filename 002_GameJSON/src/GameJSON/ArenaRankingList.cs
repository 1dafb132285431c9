namespace GameJSON
{
	// Token: 0x020045AB RID: 17835
	public class ArenaRankingList : BaseJson
	{
		// Token: 0x04017F41 RID: 98369
		public ArenaRankingList.Data data;

		// Token: 0x02008861 RID: 34913
		public class Data
		{
			// Token: 0x0400BC3A RID: 48186
			public ArenaRanking[] rankings;
		}
	}
}
