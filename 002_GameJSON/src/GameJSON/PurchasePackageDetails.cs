namespace GameJSON
{
	// Token: 0x020045C4 RID: 17860
	public class PurchasePackageDetails : BaseJson
	{
		// Token: 0x04017FAF RID: 98479
		public PurchasePackageDetails.Data data;

		// Token: 0x0200886C RID: 34924
		public class Data : BaseData
		{
			// Token: 0x0400BC4C RID: 48204
			public PurchasePackageItem[] packageItems;

			// Token: 0x0400BC4D RID: 48205
			public string displayMessage;
		}
	}
}
