using UnityEngine;

/// <summary>
/// Grid-to-world placement of the dungeon tunnels: grid cells are cellSize world units apart and
/// the floor and ceiling sit halfTunnelHeight below and above the middle height.
/// </summary>
public class DungeonTerrain
{
	public const float cellSize = 5.1851845f;
	public const float halfTunnelHeight = 2.0691814f;

	/// <summary>The world position of a (fractional) grid position at the tunnel's middle height.</summary>
	public static Vector3 GetWorldPos_MiddleY(Vector3 gridPos)
	{
		return new Vector3(gridPos.x * cellSize, 0f, gridPos.z * cellSize);
	}
}
