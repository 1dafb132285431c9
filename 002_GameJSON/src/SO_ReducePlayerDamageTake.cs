/// <summary>
/// While active, the damage the player takes is cut by reducePercent (0.4 = 40% less); with
/// conditions, only while all of them hold.
/// </summary>
public class SO_ReducePlayerDamageTake : SkillOutcome
{
	readonly float _reducePercent;
	/// <summary>
	/// This may be null, as may its entries; a null entry is skipped everywhere and never blocks
	/// the reduction.
	/// </summary>
	readonly SkillCondition[] _conditions;

	public SO_ReducePlayerDamageTake(float reducePercent, SkillCondition[] conditions = null)
	{
		_reducePercent = reducePercent;
		_conditions = conditions;
	}

	protected override void _Activate()
	{
		if (_conditions != null)
		{
			for (int i = 0; i < _conditions.Length; i++)
			{
				if (_conditions[i] != null) _conditions[i].Activate(_caster);
			}
		}
		// The conditions are activated with the caster before the handler subscribes, and on
		// deactivation the handler unsubscribes first, so within this class the handler is only
		// attached while the conditions are active.
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		if (_conditions != null)
		{
			for (int i = 0; i < _conditions.Length; i++)
			{
				if (_conditions[i] != null) _conditions[i].DeActivate();
			}
		}
	}

	bool ConditionsHold()
	{
		if (_conditions == null) return true;
		for (int i = 0; i < _conditions.Length; i++)
		{
			if (_conditions[i] != null && !_conditions[i].IsValid()) return false;
		}
		return true;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Only negative amounts are reduced, so damage to the player arrives below zero here. For
		// example, -100 with _reducePercent 0.4 becomes -100 × 0.6 = -60.
		if (damage >= 0 || IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage) || !ConditionsHold())
		{
			return;
		}
		damage *= 1f - _reducePercent;
	}
}
