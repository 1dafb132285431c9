/// <summary>
/// Named status groupings: statuses sharing a grouping number replace each other. The named ones
/// are numbered apart from the plain numbers the skills use (1000 up) so they never meet them.
/// </summary>
public enum SkillGrouping
{
	INVALIDATE_TIME_COUNTER_BY_ROUND_OF_ENEMIES = 1001,
	CHANGE_PLAYER_SINGLE_ATTACK = 1002,
	INVALIDATE_COMBO_ATTACK = 1003,
	USE_HP_TO_ATTACK = 1004,
}
