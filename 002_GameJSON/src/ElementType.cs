/// <summary>
/// The element ids as an enum (same values as Element: 0 none, 1..5 the elements, 6 heart). Both
/// spellings the callers use are here, with the same values.
/// </summary>
public enum ElementType
{
	None = 0,
	Water = 1,
	Fire = 2,
	Grass = 3,
	Light = 4,
	Dark = 5,
	Heart = 6,

	NONE = None,
	WATER = Water,
	FIRE = Fire,
	WOOD = Grass,
	LIGHT = Light,
	DARK = Dark,
	HEART = Heart,
}
