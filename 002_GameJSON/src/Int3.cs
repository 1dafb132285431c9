/// <summary>
/// A waypoint on the dungeon grid (runtimeData.gamePlayDungeonWaypointData).
/// </summary>
public partial class Int3 {
}
