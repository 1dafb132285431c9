namespace GameJSON
{
	// Token: 0x0200462C RID: 17964
	public partial class GameData : BaseJson
	{
		// Token: 0x04018279 RID: 98937
		public GameData.Data data;

		// Token: 0x02008960 RID: 35168
		public partial class Data : BaseData
		{
			// Token: 0x0400C355 RID: 50005
			public string[] monsters;

			// Token: 0x0400C356 RID: 50006
			public string[] inventoryMove;
		}
	}
}
