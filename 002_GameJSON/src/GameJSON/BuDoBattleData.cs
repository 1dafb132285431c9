namespace GameJSON
{
	// Token: 0x0200464A RID: 18002
	public class BuDoBattleData : BaseJson
	{
		// Token: 0x04017F85 RID: 98437
		public BuDoBattleData.Data data;

		// Token: 0x02008870 RID: 34928
		public class Data : BaseData
		{
			// Token: 0x04018AAB RID: 100011
			public bool enable;

			// Token: 0x04018AAC RID: 100012
			public int score;

			// Token: 0x04018ABB RID: 100027
			public string announcementMessage = string.Empty;

			// Token: 0x04018ABC RID: 100028
			public int[] floorEnterMonsterIds;

			// Token: 0x04018ABD RID: 100029
			public BuDoFloorInfo[] budoFloorInfo;
		}
	}
}
