using System.Collections.Generic;

namespace OBDEZA
{
	/// <summary>
	/// A plain list of references kept in insertion order. Nothing is de-duplicated, so an object
	/// added twice is held twice.
	/// </summary>
	public class MArray<T>
	{
		List<T> myArr;

		public MArray()
		{
			myArr = new List<T>();
		}

		/// <summary>
		/// capacity only reserves room; the array starts empty.
		/// </summary>
		public MArray(int capacity)
		{
			myArr = new List<T>(capacity);
		}

		public T this[int i]
		{
			get
			{
				return myArr[i];
			}
		}

		public int Length()
		{
			return myArr.Count;
		}

		public void AddObject(T item)
		{
			myArr.Add(item);
		}

		/// <summary>
		/// Removes the first occurrence; does nothing if the object is not held.
		/// </summary>
		public void RemoveObject(T item)
		{
			myArr.Remove(item);
		}
	}
}
