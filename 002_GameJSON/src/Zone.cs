/// <summary>
/// A zone of the map (runtimeData.currentZone, database.zones).
/// </summary>
public class Zone {
}
