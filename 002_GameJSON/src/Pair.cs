using System.Collections.Generic;

/// <summary>
/// An ordered pair of values (first, second).
/// </summary>
public class Pair<T>
{
	public readonly T first;
	public readonly T second;

	public Pair(T first, T second)
	{
		this.first = first;
		this.second = second;
	}

	public bool Is(T a, T b)
	{
		return EqualityComparer<T>.Default.Equals(first, a) && EqualityComparer<T>.Default.Equals(second, b);
	}
}
