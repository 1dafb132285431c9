/// <summary>
/// The earlier name of NewPlayerStatus_V2 (a player status that runs outcomes while conditions
/// hold, used for the fever skills); it is that status.
/// </summary>
public class NewPlayerStatus : NewPlayerStatus_V2
{
	public NewPlayerStatus(int[] grouping, IconIndex iconIndex, SkillCondition[] skillCondition, SkillOutcome[] skillOutcome, int numOfTurn, int id, PlayerMonsterInstance playerMonsterInstance, SkillCondition skillConditionToRemoveStatus, bool isFeverStatus = false, int feverIndex = 0)
		: base(grouping, iconIndex, skillCondition, skillOutcome, numOfTurn, id, playerMonsterInstance, skillConditionToRemoveStatus, isFeverStatus, feverIndex)
	{
	}
}
