/// <summary>
/// While active, any enemy-damage calculation raised with a non-null attacker has ignoreElement set
/// to true; calls without an attacker are left as they are.
/// </summary>
public class SO_IgnoreElementCalcuation : SkillOutcome
{
	public SO_IgnoreElementCalcuation()
	{
	}

	protected override void _Activate()
	{
		SkillInstance.alterToEnemyDamage00Event += AlterToEnemyDamage00Func;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamage00Event -= AlterToEnemyDamage00Func;
	}

	void AlterToEnemyDamage00Func(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (attacker != null)
			ignoreElement = true;
	}
}
