/// <summary>
/// Counts the enemy hits the player has taken (since activation, or per round with perRound) and
/// returns rates[count] (the last entry past the end). GetAttackCount/SetAttackCount let the
/// owner save and restore the count.
/// </summary>
public class FloatBaseOnEnemyAttackCount : FloatInterface
{
	readonly float[] _rates;
	readonly bool _perRound;
	int _attackCount;

	public FloatBaseOnEnemyAttackCount(float[] rates, bool perRound = false)
	{
		_rates = rates;
		_perRound = perRound;
	}

	public int GetAttackCount()
	{
		return _attackCount;
	}

	public void SetAttackCount(int attackCount)
	{
		_attackCount = attackCount;
	}

	protected override void _Activate()
	{
		if (!RestoreGameplay.isRestoring)
		{
			_attackCount = 0;
		}
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (damage < 0 && !isTesting && enemyInstance != null && directAttack)
		{
			_attackCount++;
		}
	}

	void EndWholeRoundFunc()
	{
		if (_perRound)
		{
			_attackCount = 0;
		}
	}

	public override float Value
	{
		get { return FloatRateHelper.Rate(_attackCount, _rates, 1f, 0f, 1f); }
	}
}
