namespace GameJSON
{
	// Token: 0x02004593 RID: 17811
	public class StagePurchase : BonusData
	{
	}
}
