// Stands in for the Unity engine: UnityEngine.Random (xorshift128, seedable).
using System;

namespace UnityEngine
{
	public partial class Random
	{
		static uint s0, s1, s2, s3;
		static bool s_Seeded;

		static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
			s_Seeded = true;
		}

		[Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
		public static int seed
		{
			get { return (int)s0; }
			set { InitState(value); }
		}

		static uint NextUInt()
		{
			if (!s_Seeded) InitState(Environment.TickCount);
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// In [0, 1], both ends included.
		public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

		// Float range: min and max included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Int range: min included, max excluded (min when they are equal).
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (max > min) return min + (int)(NextUInt() % (uint)(max - min));
			return min - (int)(NextUInt() % (uint)(min - max));
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
