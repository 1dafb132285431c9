namespace GameJSON
{
	// Token: 0x02004597 RID: 17815
	public class ArenaBasicInfo
	{
		// Token: 0x04017EC7 RID: 98247
		public bool enable;

		// Token: 0x04017EC8 RID: 98248
		public int level;

		// Token: 0x04017EC9 RID: 98249
		public int rankingGp;
	}
}
