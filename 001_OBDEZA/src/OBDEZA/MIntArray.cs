using System.Collections;
using System.Collections.Generic;

namespace OBDEZA
{
	/// <summary>
	/// List of ints where each element is held in its own MIntParam, the int twin of MFloatArray.
	/// </summary>
	public partial class MIntArray : IEnumerable<int>
	{
		List<MIntParam> myArr;

		public MIntArray()
		{
			myArr = new List<MIntParam>();
		}

		/// <summary>
		/// As in MFloatArray, capacity also sets Length: the array starts with that many zero
		/// elements.
		/// </summary>
		public MIntArray(int capacity)
		{
			myArr = new List<MIntParam>(capacity);
			for (int i = 0; i < capacity; i++)
			{
				myArr.Add(new MIntParam(0));
			}
		}

		public MIntArray(MIntParam[] array)
		{
			myArr = new List<MIntParam>(array.Length);
			myArr.AddRange(array);
		}

		public MIntArray(int[] array)
		{
			myArr = new List<MIntParam>(array.Length);
			for (int i = 0; i < array.Length; i++)
			{
				myArr.Add(new MIntParam(array[i]));
			}
		}

		public int this[int i]
		{
			get
			{
				return myArr[i].Value;
			}
			set
			{
				myArr[i].Value = value;
			}
		}

		public int Length
		{
			get
			{
				return Count;
			}
		}

		public int Count
		{
			get
			{
				return myArr.Count;
			}
		}

		public MIntParam getMIntParam(int i)
		{
			return myArr[i];
		}

		public MIntParam[] exportMIntParamArray()
		{
			return myArr.ToArray();
		}

		public static MIntArray ConvertFromIntArray(int[] incoming)
		{
			if (incoming == null)
			{
				return null;
			}
			return new MIntArray(incoming);
		}

		public void Add(int item)
		{
			myArr.Add(new MIntParam(item));
		}

		/// <summary>
		/// Zeroes each element before dropping it, as MFloatArray.Clear does.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < myArr.Count; i++)
			{
				myArr[i].Value = 0;
			}
			myArr.Clear();
		}

		public static int IndexOf(MIntArray array, int target)
		{
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == target)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Deep: every value is copied into a new wrapper, so writing into the clone leaves this
		/// array unchanged (RandLib.Shuffle relies on it).
		/// </summary>
		public MIntArray Clone()
		{
			MIntArray result = new MIntArray(myArr.Count);
			for (int i = 0; i < myArr.Count; i++)
			{
				result[i] = myArr[i].Value;
			}
			return result;
		}

		public IEnumerator<int> GetEnumerator()
		{
			for (int i = 0; i < myArr.Count; i++)
			{
				yield return myArr[i].Value;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
