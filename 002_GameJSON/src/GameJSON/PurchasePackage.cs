using UnityEngine;

namespace GameJSON
{
	// Token: 0x020045BF RID: 17855
	public class PurchasePackage
	{
		// Token: 0x04017F93 RID: 98451
		public int type;

		// Token: 0x04017F94 RID: 98452
		public int packageId;

		// Token: 0x04017F95 RID: 98453
		public string productIdentifier = string.Empty;

		// Token: 0x04017F96 RID: 98454
		public string title = string.Empty;

		// Token: 0x04017F97 RID: 98455
		public int price;

		// Token: 0x04017F98 RID: 98456
		public int maxAmount;

		// Token: 0x04017F99 RID: 98457
		public int purchasedAmount;

		// Token: 0x04017F9A RID: 98458
		public int displayStartTime;

		// Token: 0x04017F9B RID: 98459
		public int displayEndTime;

		// Token: 0x04017F9C RID: 98460
		public int expired;

		// Token: 0x04017F9D RID: 98461
		public int diamonds;

		// Token: 0x04017F9E RID: 98462
		public string displayMessage = string.Empty;

		// Token: 0x04017F9F RID: 98463
		public bool shouldDisplay;

		// Token: 0x04017FA0 RID: 98464
		public int iconType;

		// Token: 0x04017FA1 RID: 98465
		public PurchasePackageItem[] items;
	}
}
