using UnityEngine;

namespace GameJSON
{
	// Token: 0x02004595 RID: 17813
	public class StagePurchaseList : BaseJson
	{
		// Token: 0x04017E13 RID: 98323
		public StagePurchaseList.Data data;

		// Token: 0x02008812 RID: 34834
		public class Data : BaseData
		{
			// Token: 0x0400B72C RID: 46892
			public Merchandise[] stagePurchaseList;
		}
	}
}
