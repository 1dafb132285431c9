using System.Collections.Generic;

/// <summary>
/// Array helpers. Every method that changes an array returns a new one and leaves its input as it
/// was; elements are compared with EqualityComparer&lt;T&gt;.Default.
/// </summary>
public static partial class ArrayLib
{
	public static T[] Add<T>(T[] array, T item)
	{
		T[] result = new T[array.Length + 1];
		System.Array.Copy(array, result, array.Length);
		result[array.Length] = item;
		return result;
	}

	/// <summary>
	/// Without every element equal to item.
	/// </summary>
	public static T[] RemoveAll<T>(T[] array, T item)
	{
		List<T> result = new List<T>(array.Length);
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < array.Length; i++)
		{
			if (!comparer.Equals(array[i], item)) result.Add(array[i]);
		}
		return result.ToArray();
	}

	public static T[] RemoveAt<T>(T[] array, int index)
	{
		return RemoveRange(array, index, 1);
	}

	/// <summary>
	/// Without count elements from start; a negative count removes everything from start on.
	/// </summary>
	public static T[] RemoveRange<T>(T[] array, int start, int count)
	{
		if (count < 0) count = array.Length - start;
		T[] result = new T[array.Length - count];
		System.Array.Copy(array, 0, result, 0, start);
		System.Array.Copy(array, start + count, result, start, array.Length - start - count);
		return result;
	}

	/// <summary>
	/// The length elements from start.
	/// </summary>
	public static T[] Extract<T>(T[] array, int start, int length)
	{
		T[] result = new T[length];
		System.Array.Copy(array, start, result, 0, length);
		return result;
	}

	/// <summary>
	/// The elements of array that are not in toRemove, in their order.
	/// </summary>
	public static T[] Substract<T>(T[] array, T[] toRemove)
	{
		List<T> result = new List<T>(array.Length);
		for (int i = 0; i < array.Length; i++)
		{
			if (System.Array.IndexOf(toRemove, array[i]) == -1) result.Add(array[i]);
		}
		return result.ToArray();
	}

	public static int[] Minus(int[] array, int[] toRemove)
	{
		return Substract(array, toRemove);
	}

	public static bool HaveMutualElement<T>(T[] a, T[] b)
	{
		for (int i = 0; i < a.Length; i++)
		{
			if (System.Array.IndexOf(b, a[i]) != -1) return true;
		}
		return false;
	}

	/// <summary>
	/// Same length and equal elements in the same order; two nulls match.
	/// </summary>
	public static bool Match<T>(T[] a, T[] b)
	{
		if (a == null || b == null) return a == b;
		if (a.Length != b.Length) return false;
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < a.Length; i++)
		{
			if (!comparer.Equals(a[i], b[i])) return false;
		}
		return true;
	}

	public static T[] Merge<T>(T[] a, T[] b)
	{
		T[] result = new T[a.Length + b.Length];
		System.Array.Copy(a, result, a.Length);
		System.Array.Copy(b, 0, result, a.Length, b.Length);
		return result;
	}

	/// <summary>
	/// The same elements followed by extraSize default slots.
	/// </summary>
	public static T[] AddCapacity<T>(T[] array, int extraSize)
	{
		T[] result = new T[array.Length + extraSize];
		System.Array.Copy(array, result, array.Length);
		return result;
	}

	public static T[] RemoveNull<T>(T[] array) where T : class
	{
		List<T> result = new List<T>(array.Length);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != null) result.Add(array[i]);
		}
		return result.ToArray();
	}

	/// <summary>
	/// Copies every row, so the copy shares no row with the original.
	/// </summary>
	public static T[][] Copy<T>(T[][] array)
	{
		T[][] result = new T[array.Length][];
		for (int i = 0; i < array.Length; i++)
		{
			result[i] = array[i] == null ? null : (T[])array[i].Clone();
		}
		return result;
	}

	public static void Init<T>(ref T[][] array, int rows, int columns)
	{
		array = new T[rows][];
		for (int i = 0; i < rows; i++)
		{
			array[i] = new T[columns];
		}
	}

	public static float[] ToFloatArray(OBDEZA.MFloatParam[] array)
	{
		float[] result = new float[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			result[i] = array[i].Value;
		}
		return result;
	}
}
