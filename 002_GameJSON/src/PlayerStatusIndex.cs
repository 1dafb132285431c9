/// <summary>
/// Grouping numbers of player statuses that set their own grouping.
/// </summary>
public enum PlayerStatusIndex
{
	NONE = 0,
	ITEM_C = 403,
	CHANGE_PUZZLE_ELEMENT_BY_ATTACK = 404,
}
