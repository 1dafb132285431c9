using System.Collections.Generic;

namespace Eppy
{
	/// <summary>
	/// A pair of values compared by value (the game keys the slot machine's reward table by
	/// (reward type, reward value)): two tuples with equal items are equal and hash alike.
	/// </summary>
	public class Tuple<T1, T2>
	{
		public T1 Item1 { get; private set; }
		public T2 Item2 { get; private set; }

		public Tuple(T1 item1, T2 item2)
		{
			Item1 = item1;
			Item2 = item2;
		}

		public override bool Equals(object obj)
		{
			Tuple<T1, T2> other = obj as Tuple<T1, T2>;
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			return EqualityComparer<T1>.Default.Equals(Item1, other.Item1)
				&& EqualityComparer<T2>.Default.Equals(Item2, other.Item2);
		}

		public override int GetHashCode()
		{
			int h1 = Item1 == null ? 0 : EqualityComparer<T1>.Default.GetHashCode(Item1);
			int h2 = Item2 == null ? 0 : EqualityComparer<T2>.Default.GetHashCode(Item2);
			return unchecked(h1 * 31 + h2);
		}

		public static bool operator ==(Tuple<T1, T2> a, Tuple<T1, T2> b)
		{
			if (ReferenceEquals(a, null))
			{
				return ReferenceEquals(b, null);
			}
			return a.Equals(b);
		}

		public static bool operator !=(Tuple<T1, T2> a, Tuple<T1, T2> b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return "(" + Item1 + ", " + Item2 + ")";
		}
	}
}
