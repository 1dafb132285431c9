/// <summary>
/// The battle point the team fights with (arena floors set it from the floor's floorBpMin).
/// </summary>
public partial class Team {
	public int battlePoint;
}
