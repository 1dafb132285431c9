namespace GameJSON
{
	// Token: 0x020045C3 RID: 17859
	public class PurchasePackageGroupForUser
	{
		// Token: 0x04017FAD RID: 98477
		public string packageTitle = string.Empty;

		// Token: 0x04017FAE RID: 98478
		public PurchasePackageItem[] packageItems;
	}
}
