/// <summary>
/// Shuffle of the first arrayCounter entries of an array without a sequence named: it draws on the
/// misc stream, as RandLib's other draws without one.
/// </summary>
public partial class RandLib
{
	public static E[] Shuffle<E>(E[] fromArray, int arrayCounter, int numOfItem)
	{
		return Shuffle(fromArray, arrayCounter, numOfItem, misc);
	}
}
