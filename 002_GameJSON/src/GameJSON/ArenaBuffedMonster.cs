namespace GameJSON
{
	// Token: 0x020045A9 RID: 17833
	public class ArenaBuffedMonster
	{
		// Token: 0x04017F3C RID: 98364
		public int[] monsters;

		// Token: 0x04017F3D RID: 98365
		public int type;

		// Token: 0x04017F3E RID: 98366
		public string message = string.Empty;

		// Token: 0x04017F3F RID: 98367
		public string typeValue = string.Empty;
	}
}
