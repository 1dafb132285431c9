
namespace GameJSON
{
	// Token: 0x0200459F RID: 17823
	public class AnnouncementHeader
	{
		// Token: 0x04017EDB RID: 98267
		public int url1PostTime;

		// Token: 0x04017EDC RID: 98268
		public int url2PostTime;

		// Token: 0x04017EDD RID: 98269
		public int url3PostTime;

		// Token: 0x04017EDE RID: 98270
		public string contactUrl = string.Empty;

		// Token: 0x04017EDF RID: 98271
		public string socialUrl = string.Empty;

		// Token: 0x04017EE0 RID: 98272
		public string suggestedUrl1 = string.Empty;

		// Token: 0x04017EE1 RID: 98273
		public string suggestedUrl2 = string.Empty;

		// Token: 0x04017EE2 RID: 98274
		public string suggestedUrl3 = string.Empty;

		// Token: 0x04017EE3 RID: 98275
		public AnnouncementHeaderSlideShow[] SlideShow;
	}
}
