/// <summary>
/// The side of the list its scroll bar stands on.
/// </summary>
public enum ScrollAlign
{
	LEFT,
	RIGHT,
}
