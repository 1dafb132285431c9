/// <summary>
/// Caps the damage of attack types 2 or 4 that this enemy takes per round at a share of max HP plus
/// one; when the constructor flag is set, damage of other types to this enemy is zeroed. The
/// after-defence hook is added on finger-up and removed at round end, which also clears the running
/// total.
/// </summary>
public class LimitBaseAttackEA : NewEnemyAttribute {
	private float _damageLimit;

	private float _damageTotal;

	private float _hpPercent;

	private bool _blockAllOtherAttackType;

	public LimitBaseAttackEA(float hpPercent, bool blockAllOtherAttackType = false)
	{
		_hpPercent = hpPercent;
		_blockAllOtherAttackType = blockAllOtherAttackType;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON143);
		SkillInstance.endWholeRoundEvent += Reset;
		SkillInstance.fingerUpEvent += FingerUpFunc;
	}

	private void FingerUpFunc()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceEvent;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceEvent;
		SkillInstance.endWholeRoundEvent -= Reset;
		SkillInstance.fingerUpEvent -= FingerUpFunc;
	}

	private void AlterToEnemyDamageAfterDefenceEvent(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		if (enemyInstance == _enemyInstance)
		{
			if (AttackType.IsAttackType(2, attackType) || AttackType.IsAttackType(4, attackType))
			{
				_damageLimit = _enemyInstance.mData.mMaxHP * _hpPercent + 1f;
				// For example, 10000 max HP and 0.1 give a limit of 1001; with 800 already taken,
				// a 500 hit is cut to 201. Test calculations are not added to the total.
				if (_damageTotal + damage >= _damageLimit)
				{
					damage = _damageLimit - _damageTotal;
				}
				if (!isTesting)
				{
					_damageTotal += damage;
				}
			}
			else if (_blockAllOtherAttackType)
			{
				damage = 0f;
			}
		}
	}

	private void Reset()
	{
		_damageTotal = 0f;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceEvent;
	}
}
