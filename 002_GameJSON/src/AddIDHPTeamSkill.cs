/// <summary>
/// The card-id members get their HP raised; the factor depends on how many were activated.
/// </summary>
public class AddIDHPTeamSkill : AddIDAbilityByCountTeamSkill
{
	public AddIDHPTeamSkill(float percent1, float percent2, float percent3, float percent4, float percent5)
		: base(Ability.HP, percent1, percent2, percent3, percent4, percent5)
	{
	}
}
