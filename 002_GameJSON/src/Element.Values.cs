/// <summary>
/// The element ids under the other names callers use: lower-case names (fire, water, grass, light,
/// dark, heart; wind for the wood/grass element and thunder for light, as the boss icons 046-050
/// order them: water, fire, wind, thunder, dark), TIMBER / WOOD / Work for the wood (grass)
/// element, elementEnum.Null for "no element" (-1, as elementAlsoActAsHeart's unset value), and
/// TypeNormal, the boss rune kinds indexed by element id (fresh water, fire, forest grass, light,
/// dark, passion heart; MaxCount to size an array of them).
/// </summary>
public partial class Element {
	public const int water = WATER;
	public const int fire = FIRE;
	public const int grass = GRASS;
	public const int wind = GRASS;
	public const int light = LIGHT;
	public const int thunder = LIGHT;
	public const int dark = DARK;
	public const int heart = HEART;
	public const int TIMBER = GRASS;
	public const int WOOD = GRASS;
	public const int Work = GRASS;

	public enum elementEnum {
		Null = -1,
		None = NONE,
		Water = WATER,
		Fire = FIRE,
		Grass = GRASS,
		Light = LIGHT,
		Dark = DARK,
		Heart = HEART,
	}

	public enum TypeNormal {
		None = NONE,
		fresh = WATER,
		fire = FIRE,
		forest = GRASS,
		light = LIGHT,
		dark = DARK,
		passion = HEART,
		MaxCount = numOfElement,
	}
}
