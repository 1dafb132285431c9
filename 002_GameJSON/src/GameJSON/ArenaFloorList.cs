namespace GameJSON
{
	// Token: 0x020045A1 RID: 17825
	public class ArenaFloorList : BaseJson
	{
		// Token: 0x04017EE9 RID: 98281
		public ArenaUser arenaUser;

		// Token: 0x04017EE7 RID: 98279
		public int retryTicketRequire;

		// Token: 0x04017EE6 RID: 98278
		public ArenaFloorList.Data data;

		// Token: 0x0200884D RID: 34893
		public class Data : BaseData
		{
			// Token: 0x0400BB37 RID: 47927
			public ArenaFloorBasic[] floorInfo;
		}
	}
}
