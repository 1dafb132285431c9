namespace GameJSON
{
	// Token: 0x0200457B RID: 17787
	public class SinglePlayerPVERewardItem : Merchandise
	{
	}
}
