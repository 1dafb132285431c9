namespace GameJSON
{
	// Token: 0x020045A4 RID: 17828
	public class ArenaFloorDetails : BaseJson
	{
		// Token: 0x04017F08 RID: 98312
		public ArenaUser arenaUser;

		// Token: 0x04017F09 RID: 98313
		public ArenaFloorDetails.Data data;

		// Token: 0x02008857 RID: 34903
		public class Data : BaseData
		{
			// Token: 0x0400BBFE RID: 48126
			public ArenaFloor floorDetails;

			// Token: 0x0400BBFF RID: 48127
			public string[] rankingList;

			// Token: 0x0400BC00 RID: 48128
			public ArenaFloorDetails.ArenaPlayerInfo playerInfo;
		}

		// Token: 0x02008859 RID: 34905
		public class ArenaPlayerInfo
		{
			// Token: 0x0400BC05 RID: 48133
			public int rank;

			// Token: 0x0400BC06 RID: 48134
			public int score;
		}
	}
}
