/*
 * Stores a resizable list of bools, each held in its own MBoolParam object, behind an indexer,
 * list-style add and remove methods and a typed enumerator. The nested enumerator re-reads the
 * array's length and indexer on every step. The public GetEnumerator lets foreach yield bool
 * directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace OBDEZA
{
	public class MBoolArray: IEnumerable {
		public class MIBoolArrayEnumerator: IEnumerator {
			public MBoolArray _array;

			// Enumerators are positioned before the first element
			// until the first MoveNext() call.
			int position = -1;

			public MIBoolArrayEnumerator(MBoolArray array)
			{
				_array = array;
			}

			public bool MoveNext()
			{
				position++;
				// Length is read again on each step, so adding or removing elements during a loop
				// moves where it stops.
				return (position < _array.Length);
			}

			public void Reset()
			{
				position = -1;
			}

			object IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}

			public bool Current
			{
				get
				{
					try
					{
						return _array[position];
					}
					catch (System.IndexOutOfRangeException)
					{
						throw new System.InvalidOperationException();
					}
				}
			}
		}

        List<MBoolParam> myArr;

		/// <summary>
		/// Fills the list with capacity entries, each false, so Length equals capacity at once; for
		/// example, 3 gives three false elements.
		/// </summary>
		public MBoolArray(int capacity)
        {
			myArr = new List<MBoolParam>(capacity);
            for (int i = 0; i < capacity; i++)
            {
				myArr.Add(new MBoolParam(false));
            }
        }
		public MBoolArray(MBoolParam[] array)
        {
			myArr = new List<MBoolParam>(array.Length);
            myArr.AddRange(array);
        }
		public MBoolArray(bool[] array)
        {
			myArr = new List<MBoolParam>(array.Length);
            for(int i=0;i<array.Length;i++)
            {
				myArr.Add(new MBoolParam(array[i]));
            }
        }

		public bool this[int i] 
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

		public static MBoolArray ConvertFromBoolArray (bool[] incoming) {
            if (incoming == null) {
                return null;
            }
			// Null input yields null; otherwise each value goes into a new MBoolParam, so {true,
			// false} gives Length 2 with element 0 true.
			MBoolArray result = new MBoolArray (incoming.Length);
            for (int i = 0; i < incoming.Length; i++) {
                result[i] = incoming[i];
            }
            return result;
        }

		public void Add(bool item)
		{
			Add(new MBoolParam(item));
		}
		public void Add(MBoolParam item)
		{
			myArr.Add(item);
		}

		/// <summary>
		/// Removes only the first element whose value equals item; nothing happens if none matches.
		/// </summary>
		public void Remove(bool item)
        {
            for (int i = 0; i < myArr.Count; i++)
            {
                if (myArr[i].Value == item)
                {
                    myArr.RemoveAt(i);
                    break;
                }
            }
        }

		/// <summary>
		/// Matches by value, not by object, so a different MBoolParam holding the same bool may be
		/// the one removed.
		/// </summary>
		public void Remove(MBoolParam item)
		{
			Remove(item.Value);
		}

        public void RemoveAt(int index)
        {
            myArr.RemoveAt(index);
        }

        public void Clear()
        {
            // Each element is set to false before removal, and any other array sharing these
            // objects sees that.
            for (int i = 0; i < myArr.Count; i++)
            {
                myArr[i].Value = false;
            }
            myArr.Clear();
        }

		public static int IndexOf(MBoolArray array, bool target)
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
        
        public MBoolArray Clone()
        {
			// The clone holds the same MBoolParam objects, so a write through either array's
			// indexer changes both.
			MBoolParam[] temp = myArr.ToArray();
			MBoolArray result = new MBoolArray(temp);
            return result;
        }

		IEnumerator IEnumerable.GetEnumerator() {
			return (IEnumerator)GetEnumerator();
        }

		public MIBoolArrayEnumerator GetEnumerator()
        {
			return new MIBoolArrayEnumerator (this);
        }
	}
}
