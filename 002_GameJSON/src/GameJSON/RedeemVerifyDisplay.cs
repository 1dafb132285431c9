namespace GameJSON
{
	// Token: 0x0200467E RID: 18046
	public class RedeemVerifyDisplay : BaseJson
	{
		// Token: 0x04018BE2 RID: 100322
		public RedeemVerifyDisplay.Data data;

		// Token: 0x02008874 RID: 34932
		public class Data : BaseData
		{
			// Token: 0x04019150 RID: 102736
			public string redeemDisplayMsg = string.Empty;
		}
	}
}
