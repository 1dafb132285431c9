namespace GameJSON
{
	// Token: 0x02004736 RID: 18230
	public class GuildRedRewardInfo
	{
		// Token: 0x04018ED7 RID: 102615
		public int startTime;

		// Token: 0x04018ED8 RID: 102616
		public int endTime;

		// Token: 0x04018ED9 RID: 102617
		public int sendRedRewardEndTime;

		// Token: 0x04018EDA RID: 102618
		public int canClaimCount;

		// Token: 0x04018EDB RID: 102619
		public GuildRedReward[] rewardList;
	}
}
