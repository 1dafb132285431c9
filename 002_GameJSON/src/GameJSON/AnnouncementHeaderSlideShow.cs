namespace GameJSON
{
	// Token: 0x020045A0 RID: 17824
	public class AnnouncementHeaderSlideShow
	{
		// Token: 0x04017EE4 RID: 98276
		public string adImg = string.Empty;

		// Token: 0x04017EE5 RID: 98277
		public string adImgUrl = string.Empty;
	}
}
