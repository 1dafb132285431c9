/// <summary>
/// Status grouping numbers of statuses that set their own grouping.
/// </summary>
public static class GroupingIndex
{
	public const int ENEMY_CD_CHANGE = 2;
	public const int CHANGE_EAT_GEM_ATTACK = 402;
}
