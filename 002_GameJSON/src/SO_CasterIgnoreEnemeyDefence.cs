/// <summary>
/// SO_IgnoreEnemeyDefence for the caster of the skill alone.
/// </summary>
public class SO_CasterIgnoreEnemeyDefence : SO_IgnoreEnemeyDefence
{
	public SO_CasterIgnoreEnemeyDefence() : base(PlayerMonsterGetType.SELF)
	{
	}

	protected override bool IsChosen(PlayerMonsterInstance attacker)
	{
		return attacker != null && attacker == _caster;
	}
}
