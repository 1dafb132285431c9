using System.Collections.Generic;

/// <summary>Small collection helpers the skills and views call by class name.</summary>
public static class Extensions {

	/// <summary>Whether the collection holds the value (false for a null collection).</summary>
	public static bool Contains<T>(IEnumerable<T> source, T value) {
		if (source == null) {
			return false;
		}
		EqualityComparer<T> eq = EqualityComparer<T>.Default;
		foreach (T item in source) {
			if (eq.Equals(item, value)) {
				return true;
			}
		}
		return false;
	}
}
