
namespace GameJSON
{
	// Token: 0x020045C5 RID: 17861
	public class PurchasePackageBasicList : BaseJson
	{
		// Token: 0x04017FB0 RID: 98480
		public PurchasePackageBasicList.Data data;

		// Token: 0x0200886D RID: 34925
		public class Data : BaseData
		{
			// Token: 0x0400BC4E RID: 48206
			public PurchasePackageBasic[] packages;
		}
	}
}
