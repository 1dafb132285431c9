/// <summary>
/// The earlier form of GenericPlayerStatusAS_V2 with a single condition: the caster gets a
/// status that runs the outcomes for numOfTurn rounds while the condition (if any) holds.
/// </summary>
public class GenericPlayerStatusAS : GenericPlayerStatusAS_V2
{
	public GenericPlayerStatusAS(int[] grouping, IconIndex iconIndex, SkillCondition skillCondition, SkillOutcome[] skillOutcome, int numOfTurn, int id, SkillCondition skillConditionToRemoveStatus = null)
		: base(grouping, iconIndex, skillCondition != null ? new SkillCondition[] { skillCondition } : null, skillOutcome, numOfTurn, id, skillConditionToRemoveStatus)
	{
	}
}
