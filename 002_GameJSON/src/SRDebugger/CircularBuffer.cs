using System;
using System.Collections;
using System.Collections.Generic;

namespace SRDebugger
{
	/// <summary>
	/// A buffer of at most Capacity items (the profiler's last frames): PushBack adds at the back
	/// and, once full, drops the oldest; index 0 is the oldest item kept.
	/// </summary>
	public class CircularBuffer<T> : IEnumerable<T>
	{
		private readonly T[] _items;
		private int _start;
		private int _count;

		public CircularBuffer(int capacity)
		{
			if (capacity < 1)
			{
				throw new ArgumentException("Capacity must be at least 1.", "capacity");
			}
			_items = new T[capacity];
		}

		public int Count
		{
			get { return _count; }
		}

		public void Clear()
		{
			Array.Clear(_items, 0, _items.Length);
			_start = 0;
			_count = 0;
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < _count; i++)
			{
				yield return _items[(_start + i) % _items.Length];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
