using System.Collections.Generic;

namespace OBDEZA
{
	/// <summary>
	/// A pool of reusable objects. With autoResize an empty pool grows by autoResizeFactor (2000
	/// becomes 3000 at 1.5); with enableShuffle the free objects are handed out in random order.
	/// </summary>
	public class MObjectPool<T> where T : class, new()
	{
		public bool autoResize;
		public float autoResizeFactor = 2f;
		public bool enableShuffle;

		private List<T> _free;
		private int _size;
		// Objects counted in the pool but not made yet (when not pre-created).
		private int _notCreated;
		private System.Random _random = new System.Random();

		/// <summary>
		/// preCreate makes the initialSize objects at once; otherwise they are made when first
		/// acquired.
		/// </summary>
		public MObjectPool(int initialSize, bool preCreate)
		{
			_free = new List<T>(initialSize);
			_size = initialSize;
			if (preCreate)
			{
				for (int i = 0; i < initialSize; i++)
				{
					_free.Add(new T());
				}
			}
			else
			{
				_notCreated = initialSize;
			}
		}

		public T AcquireObject()
		{
			if (_free.Count == 0)
			{
				if (_notCreated > 0)
				{
					_notCreated--;
					return new T();
				}
				if (!autoResize)
				{
					return null;
				}
				int newSize = (int)(_size * autoResizeFactor);
				if (newSize <= _size)
				{
					newSize = _size + 1;
				}
				for (int i = _size; i < newSize; i++)
				{
					_free.Add(new T());
				}
				_size = newSize;
			}
			int index = _free.Count - 1;
			if (enableShuffle)
			{
				index = _random.Next(_free.Count);
			}
			T result = _free[index];
			_free[index] = _free[_free.Count - 1];
			_free.RemoveAt(_free.Count - 1);
			return result;
		}

		public void ReleaseObject(T obj)
		{
			_free.Add(obj);
		}
	}
}
