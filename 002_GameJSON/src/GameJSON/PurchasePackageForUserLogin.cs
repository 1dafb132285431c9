namespace GameJSON
{
	// Token: 0x020045C2 RID: 17858
	public class PurchasePackageForUserLogin
	{
		// Token: 0x04017FAC RID: 98476
		public PurchasePackageGroupForUser[] packages;
	}
}
