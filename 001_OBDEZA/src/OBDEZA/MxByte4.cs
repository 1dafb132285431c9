using System;

namespace OBDEZA
{
	/// <summary>
	/// An obfuscated four-byte cell: the bits are kept xor-ed with a key picked at Reset, so the
	/// plain value never sits in memory. The int and float views share the same bits, as in MByte4.
	/// </summary>
	public class MxByte4
	{
		private static Random _keySource = new Random();

		private uint _key;
		private MByte4 _masked;

		public MxByte4()
		{
			Reset();
		}

		/// <summary>
		/// Picks a new key and clears the cell to 0.
		/// </summary>
		public void Reset()
		{
			lock (_keySource)
			{
				_key = (uint)_keySource.Next() ^ ((uint)_keySource.Next() << 1);
			}
			_masked.uv = _key;
		}

		public void setInt(int v)
		{
			MByte4 b = new MByte4();
			b.iv = v;
			_masked.uv = b.uv ^ _key;
		}

		public int getInt()
		{
			MByte4 b = new MByte4();
			b.uv = _masked.uv ^ _key;
			return b.iv;
		}

		public void setFloat(float v)
		{
			setInt(FloatToInt(v));
		}

		public float getFloat()
		{
			return IntToFloat(getInt());
		}

		/// <summary>
		/// Reads the bits of an int as a float, e.g. 0x3F800000 gives 1.0.
		/// </summary>
		public static float IntToFloat(int v)
		{
			MByte4 b = new MByte4();
			b.iv = v;
			return b.fv;
		}

		public static int FloatToInt(float v)
		{
			MByte4 b = new MByte4();
			b.fv = v;
			return b.iv;
		}
	}
}
