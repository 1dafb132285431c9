/*
 * Overlays uint, int and float on the same four bytes to reinterpret their bits.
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
