/// <summary>
/// A button of the rune inventory filter: the filter kind it toggles.
/// </summary>
public class RuneInventoryFilterButton : FilterButton
{
	public RuneInventoryFilter.FilterType type;

	public override int getTypeAsInt()
	{
		return (int)type;
	}
}
