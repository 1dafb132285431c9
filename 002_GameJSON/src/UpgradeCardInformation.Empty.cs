/// <summary>
/// The upgrade view's information before a card is picked (Game.RuntimeData holds one from the
/// start): no card, all figures zero.
/// </summary>
public partial class UpgradeCardInformation
{
	public UpgradeCardInformation()
	{
	}
}
