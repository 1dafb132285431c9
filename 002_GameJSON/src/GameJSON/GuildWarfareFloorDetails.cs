namespace GameJSON
{
	// Token: 0x020045BC RID: 17852
	public class GuildWarfareFloorDetails : BaseJson
	{
		// Token: 0x04017F8D RID: 98445
		public GuildWarfareFloorDetails.Data data;

		// Token: 0x0200886A RID: 34922
		public class Data
		{
			// Token: 0x0400BC49 RID: 48201
			public GuildWarfareFloorInfo[] floorInfo;

			// Token: 0x0400BC4A RID: 48202
			public string[] floorList;
		}
	}
}
