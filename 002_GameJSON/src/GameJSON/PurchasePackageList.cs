using UnityEngine;

namespace GameJSON
{
	// Token: 0x020045C1 RID: 17857
	public class PurchasePackageList : BaseJson
	{
		// Token: 0x04017FAB RID: 98475
		public PurchasePackageList.Data data;

		// Token: 0x0200886B RID: 34923
		public class Data : BaseData
		{
			// Token: 0x0400BC4B RID: 48203
			public PurchasePackage[] packages;
		}
	}
}
