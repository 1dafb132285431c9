/// <summary>
/// While active, every direct enemy hit on the player is answered: the attacking enemy takes
/// percent % of the damage dealt.
/// </summary>
public class SO_ReturnAttack : SkillOutcome
{
	readonly float _percent;

	public SO_ReturnAttack(float percent)
	{
		_percent = percent;
	}

	protected override void _Activate()
	{
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (isTesting || !directAttack || enemyInstance == null || damage >= 0 || enemyInstance.isDead)
		{
			return;
		}
		float returned = -damage * _percent / 100f;
		if (returned > 0)
		{
			Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(returned, 0, null, false), enemyInstance);
		}
	}
}
