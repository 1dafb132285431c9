namespace GameJSON
{
	// Token: 0x020045A5 RID: 17829
	public class ArenaFloor
	{
		// Token: 0x04017F0D RID: 98317
		public int arenaId;

		// Token: 0x04017F0E RID: 98318
		public int icon;

		// Token: 0x04017F0F RID: 98319
		public int masterUID;

		// Token: 0x04017F10 RID: 98320
		public string masterName = string.Empty;

		// Token: 0x04017F11 RID: 98321
		public int masterLevel;

		// Token: 0x04017F12 RID: 98322
		public int masterRank;

		// Token: 0x04017F13 RID: 98323
		public string arenaHash = string.Empty;

		// Token: 0x04017F14 RID: 98324
		public int hp;

		// Token: 0x04017F15 RID: 98325
		public int maxHp;

		// Token: 0x04017F16 RID: 98326
		public int lastOccupied;

		// Token: 0x04017F17 RID: 98327
		public int expiry;

		// Token: 0x04017F18 RID: 98328
		public int generation;

		// Token: 0x04017F19 RID: 98329
		public ArenaDefenseDetail[] defenseDetails;

		// Token: 0x04017F1A RID: 98330
		public string defenseRecord = string.Empty;

		// Token: 0x04017F1B RID: 98331
		public string floorLimitation = string.Empty;

		// Token: 0x04017F1C RID: 98332
		public int teamChangeExpire;

		// Token: 0x04017F1D RID: 98333
		public int stoneType;
	}
}
