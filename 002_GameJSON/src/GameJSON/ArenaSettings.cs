namespace GameJSON
{
	// Token: 0x020045B4 RID: 17844
	public class ArenaSettings : BaseJson
	{
		// Token: 0x04017F6D RID: 98413
		public ArenaSettings.Data data;

		// Token: 0x04017F6E RID: 98414
		public ArenaUser arenaUser;

		// Token: 0x02008866 RID: 34918
		public class Data : BaseData
		{
			// Token: 0x0400BC42 RID: 48194
			public int playerRank;

			// Token: 0x0400BC43 RID: 48195
			public int detailedRank;

			// Token: 0x0400BC44 RID: 48196
			public ArenaDefenseDetail[] defenseDetails;
		}
	}
}
