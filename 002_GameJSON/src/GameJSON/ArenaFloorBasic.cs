namespace GameJSON
{
	// Token: 0x020045A3 RID: 17827
	public class ArenaFloorBasic
	{
		// Token: 0x04017EF9 RID: 98297
		public int arenaId;

		// Token: 0x04017EFA RID: 98298
		public int masterUid;

		// Token: 0x04017EFB RID: 98299
		public string masterName = string.Empty;

		// Token: 0x04017EFC RID: 98300
		public int playerRank;

		// Token: 0x04017EFD RID: 98301
		public int hp;

		// Token: 0x04017EFE RID: 98302
		public int maxHp;

		// Token: 0x04017EFF RID: 98303
		public int masterRank;

		// Token: 0x04017F00 RID: 98304
		public int expiry;

		// Token: 0x04017F01 RID: 98305
		public bool isDanFloor;

		// Token: 0x04017F02 RID: 98306
		public bool dan_isChallenged;

		// Token: 0x04017F03 RID: 98307
		public int startTime;

		// Token: 0x04017F04 RID: 98308
		public int enterCount;

		// Token: 0x04017F05 RID: 98309
		public int waveCount;

		// Token: 0x04017F06 RID: 98310
		public int retryTicketRequire;

		// Token: 0x04017F07 RID: 98311
		public int[] defenseMonsters;
	}
}
