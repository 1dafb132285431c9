namespace GameJSON
{
	/// <summary>
	/// A guild mission shared by all guilds is on between its start and end times.
	/// </summary>
	public partial class GuildSharedMission
	{
		public bool isAvailable
		{
			get
			{
				int now = Common.getTimeStamp();
				return now >= startTime && (endTime == 0 || now < endTime);
			}
		}
	}
}
