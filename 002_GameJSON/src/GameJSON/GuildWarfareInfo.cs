namespace GameJSON
{
	// Token: 0x020045BB RID: 17851
	public class GuildWarfareInfo : BaseJson
	{
		// Token: 0x04017F8B RID: 98443
		public GuildWarfareUser warfareUser;

		// Token: 0x04017F8C RID: 98444
		public GuildWarfareInfo.Data data;

		// Token: 0x02008869 RID: 34921
		public class Data : BaseData
		{
			// Token: 0x0400BC47 RID: 48199
			public string[] alluserList;

			// Token: 0x0400BC48 RID: 48200
			public string announcement;
		}
	}
}
