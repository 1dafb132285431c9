/// <summary>
/// Priorities of the drop-table changers in the puzzle's chain (Puzzle.ActivateChangeDropChanceSkill).
/// A changer with a higher number is applied later, so it works on the table the earlier ones
/// left. The numbers sit around the ones the skills pass directly (1, 174, 175).
/// </summary>
public static class ChangeDropChancePriority
{
	public const int AMEND_GEM_ELEMENT_LINEAR = 170;
	public const int NOT_DROP_ELEMENT_AS = 176;
	public const int DROP_HEART_TO_DROP_OTHER_AS = 177;
}
