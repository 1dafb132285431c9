namespace GameJSON
{
	// Token: 0x020045C0 RID: 17856
	public class PurchasePackageItem
	{
		// Token: 0x04017F92 RID: 98450
		public int itemId;

		// Token: 0x04017FA2 RID: 98466
		public int itemSet;

		// Token: 0x04017FA3 RID: 98467
		public int type;

		// Token: 0x04017FA4 RID: 98468
		public int quantity;

		// Token: 0x04017FA5 RID: 98469
		public int expired;

		// Token: 0x04017FA6 RID: 98470
		public int status;

		// Token: 0x04017FA7 RID: 98471
		public int day;

		// Token: 0x04017FA8 RID: 98472
		public string itemKey = string.Empty;

		// Token: 0x04017FA9 RID: 98473
		public string title = string.Empty;

		// Token: 0x04017FAA RID: 98474
		public string value = string.Empty;
	}
}
