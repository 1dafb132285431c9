namespace GameJSON
{
	// Token: 0x020045BD RID: 17853
	public class GuildWarfareFloorInfo
	{
		// Token: 0x04017F8E RID: 98446
		public int floorId;

		// Token: 0x04017F8F RID: 98447
		public string[] scoreInfo;
	}
}
