using UnityEngine;

namespace GameJSON
{
	// Token: 0x02004594 RID: 17812
	public class PurchasedStageData
	{
		// Token: 0x04017E0E RID: 98318
		public int stageId;

		// Token: 0x04017E0F RID: 98319
		public int startTime;

		// Token: 0x04017E10 RID: 98320
		public int endTime;

		// Token: 0x04017E11 RID: 98321
		public int enterCount;

		// Token: 0x04017E12 RID: 98322
		public int maxEnterCount;
	}
}
