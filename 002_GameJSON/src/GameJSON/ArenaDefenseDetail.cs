namespace GameJSON
{
	// Token: 0x020045A6 RID: 17830
	public class ArenaDefenseDetail
	{
		// Token: 0x04017F1E RID: 98334
		public int cardId;

		// Token: 0x04017F1F RID: 98335
		public int monsterId;

		// Token: 0x04017F20 RID: 98336
		public int level;

		// Token: 0x04017F21 RID: 98337
		public int hp;

		// Token: 0x04017F22 RID: 98338
		public int attack;

		// Token: 0x04017F23 RID: 98339
		public int danRank;
	}
}
