namespace OBDEZA
{
	/// <summary>
	/// Float stored by its bits in an MxByte4, so it is never held as a plain float.
	/// </summary>
	public class MFloatParam
	{
		private MxByte4 _value;

		public MFloatParam(float defaultValue = 0f)
		{
			_value = new MxByte4();
			_value.Reset();
			_value.setFloat(defaultValue);
		}

		public float Value
		{
			get
			{
				return _value.getFloat();
			}
			set
			{
				_value.setFloat(value);
			}
		}

		public static implicit operator float(MFloatParam v)
		{
			return v.Value;
		}
	}
}
