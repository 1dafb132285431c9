/// <summary>
/// A diamond pack's row in the battle's diamond menu (Overlay_GamePlay_DiamondMenu_View): the pack's title (the
/// store's, else "Buy N Diamonds") and its price as the store formats it.
/// </summary>
public class ScrollMenuOptionBuyDiamond : ScrollMenuOption
{
	public TextContent title_TC;
	public TextContent price_TC;

	protected override void _Init()
	{
		PurchaseOption option = data as PurchaseOption;
		title_TC.Text = option.title;
		price_TC.Text = option.formattedPrice;
	}
}
