namespace GameJSON
{
	// Token: 0x020045B7 RID: 17847
	public class GuildWarfareLogin : BaseJson
	{
		// Token: 0x04017F71 RID: 98417
		public GuildWarfareUser warfareUser;

		// Token: 0x04017F72 RID: 98418
		public GuildWarfareLogin.Data data;

		// Token: 0x02008868 RID: 34920
		public class Data : BaseData
		{
			// Token: 0x0400BC46 RID: 48198
			public GuildWarfareDetail warfareDetail;
		}
	}
}
