/// <summary>
/// Same as AddIDAttackTeamSkill: the listed members get their attack raised by a factor chosen by
/// the number of activated members.
/// </summary>
public class AddMonsterIDAttackTeamSkill : AddIDAttackTeamSkill
{
	public AddMonsterIDAttackTeamSkill(float percent1, float percent2, float percent3, float percent4, float percent5)
		: base(percent1, percent2, percent3, percent4, percent5)
	{
	}
}
