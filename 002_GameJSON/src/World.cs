/// <summary>
/// A world of the map (runtimeData.currentWorld, database.worlds).
/// </summary>
public partial class World {
}
