/// <summary>"Any element": a rune limited to no element (compared with Rune.element).</summary>
public static class MasterAttribute {
	public const Element.ID None = Element.ID.NONE;
}
