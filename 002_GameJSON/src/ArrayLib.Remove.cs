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

/// <summary>
/// RemoveRange on a guarded int array: a new array without count entries from start (a negative
/// count removes everything from start on), as the generic RemoveRange does for plain arrays.
/// </summary>
public static partial class ArrayLib
{
	public static OBDEZA.MIntArray RemoveRange(OBDEZA.MIntArray array, int start, int count)
	{
		if (array == null)
		{
			return null;
		}
		return new OBDEZA.MIntArray(RemoveRange(array.ToIntArray(), start, count));
	}
}
