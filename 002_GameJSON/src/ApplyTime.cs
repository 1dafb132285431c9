/// <summary>
/// Kinds of skill condition, stored in SkillCondition.type, that other skills look for:
/// NUM_TURN_PASSED marks a turn-count condition that a charging skill can advance.
/// </summary>
public enum ApplyTime
{
	NONE = 0,
	NUM_TURN_PASSED = 1,
}
