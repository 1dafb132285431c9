/// <summary>
/// The array without the first entry equal to item (a new array; the same entries in a copy when
/// item is not there), callable as array.Remove(item).
/// </summary>
public static partial class ArrayLib
{
	public static T[] Remove<T>(this T[] array, T item)
	{
		if (array == null)
		{
			return null;
		}
		int index = System.Array.IndexOf(array, item);
		if (index < 0)
		{
			return (T[])array.Clone();
		}
		return RemoveAt(array, index);
	}
}
