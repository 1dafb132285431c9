namespace GameJSON
{
	// Token: 0x02004739 RID: 18233
	public class GuildRedReward
	{
		// Token: 0x04018EE6 RID: 102630
		public int id;

		// Token: 0x04018EE7 RID: 102631
		public int rewardType;

		// Token: 0x04018EE8 RID: 102632
		public int totalCount;

		// Token: 0x04018EE9 RID: 102633
		public int remain;

		// Token: 0x04018EEA RID: 102634
		public string rewardValue = string.Empty;
	}
}
