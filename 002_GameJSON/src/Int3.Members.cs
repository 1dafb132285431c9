using UnityEngine;

/// <summary>
/// The cell coordinates of a dungeon waypoint (x across, y up, z along) and their sum as a
/// world-space vector (used for midpoints: (from + to) / 2).
/// </summary>
public partial class Int3
{
	public int x;
	public int y;
	public int z;

	public Int3()
	{
	}

	public static Vector3 operator +(Int3 a, Int3 b)
	{
		return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ", " + z + ")";
	}
}
