/// <summary>
/// What the runes furnace turns its materials into; the request sends the value less one, so RUNE
/// goes out as 0 and RUNE_ESSENCE as 1.
/// </summary>
public enum RunesFurnaceViewMaterialType
{
	UNDEFINED,
	RUNE,
	RUNE_ESSENCE,
}
