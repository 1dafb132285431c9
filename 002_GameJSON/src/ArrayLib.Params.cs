using System.Collections.Generic;
using OBDEZA;

/// <summary>
/// ArrayLib's conversions between plain arrays and the guarded value arrays (MIntParam /
/// MFloatParam), duplicates removed, and Contains on an array; callable as ArrayLib.X(array) or
/// array.X().
/// </summary>
public static partial class ArrayLib {
	public static MIntParam[] ToMHMIntParamArray(this int[] array) {
		if (array == null) {
			return null;
		}
		MIntParam[] result = new MIntParam[array.Length];
		for (int i = 0; i < array.Length; i++) {
			result[i] = new MIntParam(array[i]);
		}
		return result;
	}

	public static int[] ToIntArray(this MIntParam[] array) {
		if (array == null) {
			return null;
		}
		int[] result = new int[array.Length];
		for (int i = 0; i < array.Length; i++) {
			result[i] = array[i] != null ? array[i].Value : 0;
		}
		return result;
	}

	public static MFloatParam[] ToMHMFloatParamArray(this float[] array) {
		if (array == null) {
			return null;
		}
		MFloatParam[] result = new MFloatParam[array.Length];
		for (int i = 0; i < array.Length; i++) {
			result[i] = new MFloatParam(array[i]);
		}
		return result;
	}

	// Puts the values into target (a new array of their length).
	public static void ToMHMFloatParamArray(this float[] array, ref MFloatParam[] target) {
		target = ToMHMFloatParamArray(array);
	}

	public static void ToMHMIntParamArray(this int[] array, ref MIntParam[] target) {
		target = ToMHMIntParamArray(array);
	}

	public static void ToIntArray(this MIntParam[] array, ref int[] target) {
		target = ToIntArray(array);
	}

	// The values in their first order, each once.
	public static int[] RemoveDuplicate(this int[] array) {
		if (array == null) {
			return null;
		}
		List<int> seen = new List<int>(array.Length);
		foreach (int v in array) {
			if (!seen.Contains(v)) {
				seen.Add(v);
			}
		}
		return seen.ToArray();
	}

	// Removes the repeats from the list itself, keeping each value's first place.
	public static void RemoveDuplicate(List<int> list) {
		if (list == null) {
			return;
		}
		HashSet<int> seen = new HashSet<int>();
		list.RemoveAll(v => !seen.Add(v));
	}

	public static bool Contains<T>(this T[] array, T item) {
		return array != null && System.Array.IndexOf(array, item) >= 0;
	}
}
