/// <summary>
/// A waypoint on the dungeon grid (runtimeData.gamePlayDungeonWaypointData).
/// </summary>
public class Int3 {
}
