/// <summary>
/// A set of ordered pairs: Contains(a, b) is true when (a, b) is one of them (order matters).
/// </summary>
public class Pairs<T>
{
	readonly Pair<T>[] _pairs;

	public Pairs(Pair<T>[] pairs)
	{
		_pairs = pairs ?? new Pair<T>[0];
	}

	public bool Contains(T first, T second)
	{
		for (int i = 0; i < _pairs.Length; i++)
		{
			if (_pairs[i] != null && _pairs[i].Is(first, second)) return true;
		}
		return false;
	}
}
