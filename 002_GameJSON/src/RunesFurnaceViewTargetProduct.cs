/// <summary>
/// The furnace's target: the essence rarity (sent to the server as its number, 1 to 3), or a
/// rune base; UNDEFINED until one is chosen.
/// </summary>
public enum RunesFurnaceViewTargetProduct
{
	RUNES_FURNACE_VIEW_TARGET_PRODUCT_UNDEFINED,
	RUNE_ESSENCE_RARE_1,
	RUNE_ESSENCE_RARE_2,
	RUNE_ESSENCE_RARE_3,
	RUNE_BASE,
}
