/*
 * Holds one bool inside an MxByte4 as the integer 1 or 0; reading returns true only when it holds
 * 1.
 */
using UnityEngine;

namespace OBDEZA
{
	public class MBoolParam
	{
		private MxByte4 _value;

		public MBoolParam(bool v = false)
		{
			_value = new MxByte4();
			_value.Reset();
			_value.setInt(v ? 1 : 0);
		}

		public bool Value
		{
			get
			{
				return _value.getInt() == 1;
			}
			set
			{
				_value.setInt(value ? 1 : 0);
			}
		}
	}
}
