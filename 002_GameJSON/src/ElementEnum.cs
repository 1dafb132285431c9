/// <summary>
/// Element ids as int constants (the same numbers as Element.ID); EARTH is the grass element.
/// </summary>
public static class ElementEnum
{
	public const int NONE = (int)Element.ID.NONE;
	public const int WATER = (int)Element.ID.WATER;
	public const int FIRE = (int)Element.ID.FIRE;
	public const int EARTH = (int)Element.ID.GRASS;
	public const int LIGHT = (int)Element.ID.LIGHT;
	public const int DARK = (int)Element.ID.DARK;
	public const int HEART = (int)Element.ID.HEART;
}
