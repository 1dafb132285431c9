using UnityEngine;

namespace GameJSON
{
	// Token: 0x0200465C RID: 18012
	public class KujiDrawInfo
	{
		// Token: 0x04018B58 RID: 100184
		public int id;

		// Token: 0x04018B59 RID: 100185
		public int startTime;

		// Token: 0x04018B5A RID: 100186
		public int endTime;

		// Token: 0x04018B61 RID: 100193
		public string kujiDrawName = string.Empty;

		// Token: 0x04018B62 RID: 100194
		public string displayMessage = string.Empty;

		// Token: 0x04018B63 RID: 100195
		public string kujiDrawDescription = string.Empty;

		// Token: 0x04018B64 RID: 100196
		public string kujiDrawBonusMessage = string.Empty;

		// Token: 0x04018B65 RID: 100197
		public string imgUrl = string.Empty;

		// Token: 0x04018B5B RID: 100187
		public string[] poolList;

		// Token: 0x04018B5D RID: 100189
		public int allowResetCount;
	}
}
