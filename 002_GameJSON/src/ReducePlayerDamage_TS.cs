using OBDEZA;

/// <summary>
/// Team skill: damage the player takes is cut by reducePercent (0.1 = 10% less), except damage
/// marked to bypass passive reductions.
/// </summary>
public class ReducePlayerDamage_TS : PartySkill
{
	MFloatParam _e_reducePercent = new MFloatParam();
	float _reducePercent { get { return _e_reducePercent.Value; } set { _e_reducePercent.Value = value; } }

	public ReducePlayerDamage_TS(float reducePercent)
	{
		_reducePercent = reducePercent;
	}

	protected override void _Activate()
	{
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
		{
			return;
		}
		if (damage < 0)
		{
			damage *= 1f - _reducePercent;
		}
	}
}
