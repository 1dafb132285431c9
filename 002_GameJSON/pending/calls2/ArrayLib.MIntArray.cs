using System.Linq;

/// <summary>RemoveRange on a protected int array (as on a plain one: a negative count removes everything from start on).</summary>
public static partial class ArrayLib
{
	public static OBDEZA.MIntArray RemoveRange(OBDEZA.MIntArray array, int start, int count)
	{
		return new OBDEZA.MIntArray(RemoveRange(array.ToArray(), start, count));
	}
}
