
/// <summary>
/// The empty record the runtime data starts with (no card, all values 0) until an upgrade fills it.
/// </summary>
public partial class UpgradeCardInformation
{
	public UpgradeCardInformation()
	{
	}
}
