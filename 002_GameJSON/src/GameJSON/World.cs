namespace GameJSON
{
	// Token: 0x0200466A RID: 18026
	public class World
	{
		// Token: 0x04018BD9 RID: 100313
		public int worldId;

		// Token: 0x04018BDA RID: 100314
		public int startTime;

		// Token: 0x04018BDB RID: 100315
		public int endTime;
	}
}
