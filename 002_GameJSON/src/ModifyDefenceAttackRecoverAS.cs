/// <summary>
/// Active skill that changes the team's defence, attack and recovery by the given multipliers
/// until the skill is reset: attack and recovery through an SO_IncreaseAbility on the whole team,
/// defence by dividing the damage the team takes by the defence multiplier.
/// </summary>
public class ModifyDefenceAttackRecoverAS : ActiveSkill
{
	readonly float _defenceRate;
	readonly float _attackRate;
	readonly float _recoverRate;
	SO_IncreaseAbility _increaseAbility;
	bool _active;

	public ModifyDefenceAttackRecoverAS(float defenceRate, float attackRate, float recoverRate)
	{
		_defenceRate = defenceRate;
		_attackRate = attackRate;
		_recoverRate = recoverRate;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		if (_active)
		{
			return;
		}
		_active = true;
		_increaseAbility = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, _attackRate, _recoverRate);
		_increaseAbility.Activate(null, playerMonster);
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	public override void ResetSkill()
	{
		if (!_active)
		{
			return;
		}
		_active = false;
		_increaseAbility.DeActivate();
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (_defenceRate > 0f)
		{
			damage /= _defenceRate;
		}
	}
}
