namespace GameJSON
{
	public partial class GuildWarfareDetail
	{
		/// <summary>
		/// The nerf is on from nerfStartTime up to nerfEndTime (server seconds, both included).
		/// </summary>
		public bool isNerfNow
		{
			get
			{
				int now = Common.getTimeStamp();
				return nerfEndTime > 0 && now >= nerfStartTime && now <= nerfEndTime;
			}
		}
	}
}
