/// <summary>
/// Where an enemy of a wave stands (EnemyData.positionType): in the row, as the main body of a boss made of
/// parts, or as one of its parts (placed over the main body, taking no room in the row).
/// </summary>
public static class EnemyPositionType
{
	public const int Normal = 0;

	public const int Main = 1;

	public const int Menus = 2;
}
