/// <summary>The array Shuffle without a sequence named: the misc sequence (as the List form's default).</summary>
public partial class RandLib
{
	public static E[] Shuffle<E>(E[] fromArray, int arrayCounter, int numOfItem)
	{
		return Shuffle(fromArray, arrayCounter, numOfItem, misc);
	}
}
