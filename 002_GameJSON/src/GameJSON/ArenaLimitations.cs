namespace GameJSON
{
	// Token: 0x020045A8 RID: 17832
	public class ArenaLimitations
	{
		// Token: 0x04017F30 RID: 98352
		public string[] defenseMinLevel;

		// Token: 0x04017F31 RID: 98353
		public int refreshLimit;

		// Token: 0x04017F32 RID: 98354
		public int arenaFloorRegenCoin = 200000;

		// Token: 0x04017F33 RID: 98355
		public int floorRegenCoin = 200000;

		// Token: 0x04017F34 RID: 98356
		public int floorOccupiedPoint = 1;

		// Token: 0x04017F35 RID: 98357
		public int flooroccupiedPointPeriod = 600;

		// Token: 0x04017F36 RID: 98358
		public int floorOccupiedPointPeriod = 600;

		// Token: 0x04017F37 RID: 98359
		public int defenseTeamCoolDown = 900;

		// Token: 0x04017F38 RID: 98360
		public int floorMaxHp = 50000;

		// Token: 0x04017F39 RID: 98361
		public int maxDefenseTime = 1000;

		// Token: 0x04017F3A RID: 98362
		public int floorOccupiedPointBase = 40;

		// Token: 0x04017F3B RID: 98363
		public int maxArenaDan = 50;
	}
}
