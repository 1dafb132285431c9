/// <summary>
/// The card-id members get their attack raised; the factor depends on how many were activated.
/// </summary>
public class AddIDAttackTeamSkill : AddIDAbilityByCountTeamSkill
{
	public AddIDAttackTeamSkill(float percent1, float percent2, float percent3, float percent4, float percent5)
		: base(Ability.Attack, percent1, percent2, percent3, percent4, percent5)
	{
	}
}
