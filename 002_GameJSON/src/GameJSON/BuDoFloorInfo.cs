namespace GameJSON
{
	// Token: 0x0200464B RID: 18003
	public class BuDoFloorInfo
	{
		// Token: 0x04017F63 RID: 98403
		public int winCount;

		// Token: 0x04018B24 RID: 100132
		public int id = -1;

		// Token: 0x04018B25 RID: 100133
		public int floorId = -1;

		// Token: 0x04018B26 RID: 100134
		public string displayName = string.Empty;
	}
}
