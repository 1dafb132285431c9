/*
 * Heals this enemy a share of its max HP at the end of a whole round in which the player moved.
 * The enemy must have sent non-test damage toward the player since the last such round, and the
 * optional condition must hold. The heal never exceeds the missing HP.
 */
using UnityEngine;

public class RecoverEndWholeRoundWhenEnemyAttackEA : NewEnemyAttribute
{
	public RecoverEndWholeRoundWhenEnemyAttackEA(float recoverPercent, SkillCondition skillCondition)
	{
		_recoverPercent = recoverPercent;
		_skillCondition = skillCondition;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON082);
		SkillInstance.endWholeRoundEvent += new VoidDelegate(EndWholeRoundFunc);
		SkillInstance.alterToPlayerDamageEvent += new VoidDelegateRefFloatMB1(AlterToPlayerHPDamageFunc);
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= new VoidDelegate(EndWholeRoundFunc);
		SkillInstance.alterToPlayerDamageEvent -= new VoidDelegateRefFloatMB1(AlterToPlayerHPDamageFunc);
	}

	private void AlterToPlayerHPDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (_enemyInstance == enemyInstance && !isTesting)
		{
			_isAttackedByEnemy = true;
		}
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved && _isAttackedByEnemy)
		{
			if (_skillCondition == null || _skillCondition.IsValid())
			{
				if (!_enemyInstance.isDead && !_enemyInstance.hided && !_enemyInstance.waitingToDie)
				{
					// With 1000 max, 900 current and a share of 0.3, the 300 heal is clamped to
					// the missing 100.
					_enemyInstance.Heal(Mathf.Clamp(_recoverPercent * _enemyInstance.mData.mMaxHP, 0f, _enemyInstance.mData.mMaxHP - _enemyInstance.mData.mCurrentHP));
				}
			}
		}
		// The flag is cleared only after a round with a move, so a hit in a round without one
		// carries over.
		if (Puzzle.protectedData.haveMoved)
		{
			_isAttackedByEnemy = false;
		}
	}

	private float _recoverPercent;

	private bool _isAttackedByEnemy;

	private SkillCondition _skillCondition;
}
