/*
 * Stores a resizable list of floats, each held in its own MFloatParam object, behind an indexer,
 * list-style add and remove methods, a bounds-checked copy and a typed enumerator. Reads and
 * writes go through MFloatParam.Value. Arrays built from an MFloatParam array or by Clone share
 * element objects with their source. The nested enumerator re-reads the length and the indexer on
 * each MoveNext and Current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace OBDEZA
{
	public class MFloatArray: IEnumerable {

		public class MFloatArrayEnumerator: IEnumerator {
			public MFloatArray _array;

			// Enumerators are positioned before the first element
			// until the first MoveNext() call.
            int position = -1;

            public MFloatArrayEnumerator(MFloatArray array)
            {
                _array = array;
            }

            public bool MoveNext()
            {
                position++;
                // Length is read again on every step, so adding or removing elements mid-loop
                // moves the end point.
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

            public float Current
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

        List<MFloatParam> myArr;

		public MFloatArray(int capacity)
        {
            // Creates capacity entries of 0, so Length equals capacity at once; a capacity of 4
            // gives four zeros.
            myArr = new List<MFloatParam>(capacity);
            for (int i = 0; i < capacity; i++)
            {
                myArr.Add(new MFloatParam(0));
            }
        }
        public MFloatArray(MFloatParam[] array)
        {
            // Keeps the very MFloatParam objects passed in rather than copying their values.
            myArr = new List<MFloatParam>(array.Length);
            myArr.AddRange(array);
        }
        public MFloatArray(float[] array)
        {
            myArr = new List<MFloatParam>(array.Length);
            for(int i=0;i<array.Length;i++)
            {
                myArr.Add(new MFloatParam(array[i]));
            }
        }

		public float this[int i] 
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
        
        public static MFloatArray ConvertFromFloatArray (float[] incoming) {
            if (incoming == null) {
                return null;
            }
            // Returns null for null input; otherwise each float goes into a fresh MFloatParam, so
            // {1.5f, 2f} gives Length 2 and element 1 equal to 2.
            MFloatArray result = new MFloatArray (incoming.Length);
            for (int i = 0; i < incoming.Length; i++) {
                result[i] = incoming[i];
            }
            return result;
        }

        public void Add(float item)
        {
            Add(new MFloatParam(item));
        }
        public void Add(MFloatParam item)
        {
            myArr.Add(item);
        }

        /// <summary>
        /// Removes only the first element exactly equal to item; a NaN never matches because NaN is
        /// not equal to itself.
        /// </summary>
        public void Remove(float item)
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
        /// Compares by value, so a different MFloatParam holding the same float may be the one
        /// removed.
        /// </summary>
        public void Remove(MFloatParam item)
        {
            Remove(item.Value);
        }

        public void RemoveAt(int index)
        {
            myArr.RemoveAt(index);
        }

        public void Clear()
        {
            // Zeroes each element before dropping it, and any clone sharing these objects sees
            // that.
            for (int i = 0; i < myArr.Count; i++)
            {
                myArr[i].Value = 0.0f;
            }
            myArr.Clear();
        }

        public static int IndexOf(MFloatArray array, float target)
        {
            // Uses exact equality and returns the first matching index, or -1 when nothing matches
            // or the array is empty.
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == target)
                {
                    return i;
                }
            }
            return -1;
        }

        public static void Copy(MFloatArray source, MFloatArray dest, int length)
        {
            if (source == null)
                throw new System.ArgumentNullException("source", "Source array parameter cannot be null");
            if (dest == null)
                throw new System.ArgumentNullException("dest", "Destination array parameter cannot be null");
            // Checks run in this order: null source, null dest, negative length, then a length
            // longer than either array; with source 5, dest 2 and length 3, the last check fails.
            if (length < 0)
                throw new System.ArgumentOutOfRangeException("length", (object)length, "Length cannot be less than 0");
            if (length > dest.Length || length > source.Length)
                throw new System.ArgumentException("length", "Length exceed either arrays length");
            // Values are written through dest's indexer, so dest keeps its own MFloatParam objects
            // and only their values change.
            for (int i = 0; i < length; i++)
                dest[i] = source[i];
        }

        public MFloatArray Clone()
        {
            // The clone holds the same MFloatParam objects, so a write through either array shows
            // in both.
            MFloatParam[] temp = myArr.ToArray();
            MFloatArray result = new MFloatArray(temp);
            return result;
        }

		IEnumerator IEnumerable.GetEnumerator() {
			return (IEnumerator)GetEnumerator();
        }

		public MFloatArrayEnumerator GetEnumerator()
        {
			return new MFloatArrayEnumerator (this);
        }
	}
}
