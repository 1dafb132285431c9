/*
 * Reinterprets the same four bytes as uint, int or float; all three fields share offset 0.
 */
using System.Runtime.InteropServices;

namespace OBDEZA
{
	[StructLayout(LayoutKind.Explicit)]
	public struct MByte4
	{
		[FieldOffset(0)]
		public uint uv;
		[FieldOffset(0)]
		public int iv;
		[FieldOffset(0)]
		public float fv;
	}
}
