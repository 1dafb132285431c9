using System.Collections.Generic;

namespace OBDEZA
{
	/// <summary>
	/// Int stored in an MxByte4, so it is never held as a plain int.
	/// </summary>
	public class MIntParam
	{
		private MxByte4 _value;

		public MIntParam(int defaultValue = 0)
		{
			_value = new MxByte4();
			_value.Reset();
			_value.setInt(defaultValue);
		}

		public int Value
		{
			get
			{
				return _value.getInt();
			}
			set
			{
				_value.setInt(value);
			}
		}

		public static implicit operator int(MIntParam v)
		{
			return v.Value;
		}

		public static MIntParam[] ConvertIntArrayToMIntArray(int[] array)
		{
			if (array == null)
			{
				return null;
			}
			MIntParam[] result = new MIntParam[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				result[i] = new MIntParam(array[i]);
			}
			return result;
		}

		/// <summary>
		/// Index of the first element whose value is target, or -1.
		/// </summary>
		public static int IndexOfMIntParam(MIntParam[] array, int target)
		{
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Value == target)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
