namespace GameJSON
{
	// Token: 0x020045BE RID: 17854
	public class GuildWarfareComplete
	{
		// Token: 0x04017F90 RID: 98448
		public int battleScore;

		// Token: 0x04017F91 RID: 98449
		public string[] groupScore;
	}
}
