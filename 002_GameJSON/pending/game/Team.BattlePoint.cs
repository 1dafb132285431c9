/// <summary>
/// The battle point shown for the team; a floor with a minimum battle point sets it to that
/// minimum when the team enters (Game.EnterCurrentArenaFloor).
/// </summary>
public partial class Team
{
	public int battlePoint;
}
