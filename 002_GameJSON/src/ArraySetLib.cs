using System.Collections.Generic;
using OBDEZA;

/// <summary>Set operations on lists of indices (gem positions), keeping the order of the first list.</summary>
public static class ArraySetLib {

	/// <summary>The items of a that b holds too, in a's order (repeats in a kept once).</summary>
	public static MIntArray Intersection(MIntArray a, IEnumerable<int> b) {
		MIntArray result = new MIntArray();
		if (a == null || b == null) {
			return result;
		}
		HashSet<int> inB = new HashSet<int>(b);
		HashSet<int> taken = new HashSet<int>();
		foreach (int x in a) {
			if (inB.Contains(x) && taken.Add(x)) {
				result.Add(x);
			}
		}
		return result;
	}

	/// <summary>The items of a that b does not hold, in a's order.</summary>
	public static List<int> SetDifference(List<int> a, List<int> b) {
		List<int> result = new List<int>();
		if (a == null) {
			return result;
		}
		HashSet<int> inB = b == null ? new HashSet<int>() : new HashSet<int>(b);
		foreach (int x in a) {
			if (!inB.Contains(x)) {
				result.Add(x);
			}
		}
		return result;
	}
}
