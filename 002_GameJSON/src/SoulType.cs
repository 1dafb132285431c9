/// <summary>
/// Element of a soul attack; the values are the element ids (Element.ID), so (int)SoulType.Fire
/// compares with an int element.
/// </summary>
public enum SoulType
{
	None = 0,
	Water = 1,
	Fire = 2,
	Grass = 3,
	Light = 4,
	Dark = 5,
	Heart = 6,
}
