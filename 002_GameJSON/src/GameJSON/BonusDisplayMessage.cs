namespace GameJSON
{
	// Token: 0x02004660 RID: 18016
	public class BonusDisplayMessage
	{
		// Token: 0x04018B81 RID: 100225
		public int startTime;

		// Token: 0x04018B82 RID: 100226
		public int endTime;

		// Token: 0x04018B83 RID: 100227
		public string imgUrl = string.Empty;

		// Token: 0x04018B84 RID: 100228
		public string message = string.Empty;
	}
}
