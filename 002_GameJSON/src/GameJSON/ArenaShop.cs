namespace GameJSON
{
	// Token: 0x020045B3 RID: 17843
	public class ArenaShop : BaseJson
	{
		// Token: 0x04017F6B RID: 98411
		public ArenaShop.Data data;

		// Token: 0x04017F6C RID: 98412
		public ArenaUser arenaUser;

		// Token: 0x02008865 RID: 34917
		public class Data : BaseData
		{
			// Token: 0x0400BC40 RID: 48192
			public Merchandise[] merchandises;

			// Token: 0x0400BC41 RID: 48193
			public int[] stackableMonsterIds;
		}
	}
}
