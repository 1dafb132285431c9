/// <summary>
/// The least battle point a team fights this floor with (arena floors; 0: none set).
/// </summary>
public partial class Floor {
	public int floorBpMin;
}
