/// <summary>
/// A world of the map (runtimeData.currentWorld, database.worlds).
/// </summary>
public class World {
}
