/// <summary>
/// A zone of the map (runtimeData.currentZone, database.zones). Its type picks the scene of its
/// stages (Stage.scene) and the mode it belongs to.
/// </summary>
public partial class Zone {
	public enum Type {
		NONE,
		WATER,
		FIRE,
		EARTH,
		LIGHT,
		DARK,
		TOWER,
		SPECIAL,
		STORY,
		ARENA,
		GUILD,
		BUDO_BATTLE,
		PARTY_MODE,
		SINGLE_PLAYER_PVE,
		STAGE_PURCHASE,
	}

	public Type type = Type.NONE;
}
