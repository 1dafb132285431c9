namespace GameJSON
{
	// Token: 0x0200465F RID: 18015
	public class FloorCompleteShare : BaseJson
	{
		// Token: 0x04018BCD RID: 100301
		public FloorCompleteShare.Data data;

		// Token: 0x02008873 RID: 34931
		public class Data
		{
			// Token: 0x0401914F RID: 102735
			public string floorCompleteImgUrl = string.Empty;
		}
	}
}
