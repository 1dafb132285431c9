/// <summary>
/// Holds the element ids under the name PuzzleBase.Element, as int constants equal to Element.ID,
/// so they index per-element tables and compare with int elements directly.
/// </summary>
public class PuzzleBase
{
	public static class Element
	{
		public const int NONE = (int)global::Element.ID.NONE;
		public const int WATER = (int)global::Element.ID.WATER;
		public const int FIRE = (int)global::Element.ID.FIRE;
		public const int GRASS = (int)global::Element.ID.GRASS;
		public const int LIGHT = (int)global::Element.ID.LIGHT;
		public const int DARK = (int)global::Element.ID.DARK;
		public const int HEART = (int)global::Element.ID.HEART;
	}
}
