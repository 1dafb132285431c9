namespace GameJSON
{
	// Token: 0x0200464D RID: 18005
	public class BudoRewardItem : Merchandise
	{
	}
}
