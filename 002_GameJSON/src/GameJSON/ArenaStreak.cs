namespace GameJSON
{
	// Token: 0x0200459A RID: 17818
	public class ArenaStreak
	{
		// Token: 0x04017EBD RID: 98237
		public int count;

		// Token: 0x04017EBE RID: 98238
		public int bonus;

		// Token: 0x04017EBF RID: 98239
		public int endTime;
	}
}
