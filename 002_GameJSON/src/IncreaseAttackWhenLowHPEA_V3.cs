/*
 * Strengthens one enemy as its HP falls. Damage it deals to the player is multiplied by a tiered
 * table, and an extra attack is queued once HP drops below a set fraction. Its defence can also be
 * multiplied along a curve. _Activate subscribes the handlers, applies the first defence
 * multiplier and spawns a field effect. That effect's animation is rescaled at each whole-round
 * end from the fraction of HP lost. _DeActivate stops the effect and unsubscribes the handlers.
 */
using System.Collections;
using UnityEngine;

public class IncreaseAttackWhenLowHPEA_V3 : NewEnemyAttribute
{
	private bool _isLevel2;

	private float _doubleAttackWhenBloodIsLowerThan;

	private bool _isCountDefence;

	private FieldAnimation fieldAnimate;

	private GameObject fieldEffect;

	/// <summary>
	/// These are the base animation values at full HP; SetSpeedAndAlpha receives each one plus an
	/// amount scaled by the fraction of HP lost.
	/// </summary>
	private float rate = 1.2f;

	private float speed = 0.15f;

	private float alphaPercent = 180f / 512f;

	private float life = 2.0f;

	private float size = 20f;

	private float[] _belowHPPercent;
	private float[] _damagePercent;

	/// <summary>
	/// belowHPPercent and damagePercent are matched by index, so damagePercent must be at least as
	/// long. doubleAttackWhenBloodIsLowerThan is a fraction of max HP, for example 0.3.
	/// </summary>
	public IncreaseAttackWhenLowHPEA_V3(float[] belowHPPercent, float[] damagePercent, float doubleAttackWhenBloodIsLowerThan, bool isCountDefence = false) : base()
	{
		this._belowHPPercent = belowHPPercent;
		this._damagePercent = damagePercent;
		this._doubleAttackWhenBloodIsLowerThan = doubleAttackWhenBloodIsLowerThan;
		this._isCountDefence = isCountDefence;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON018);

		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunction;
		SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
		SkillInstance.separateEnemyAttackEvent += EnemyAttack;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

		if (_isCountDefence)
		{
			CalculateDefence(_enemyInstance);
		}
		fieldEffect = (GameObject)GameObject.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
		// GetComponentsInChildren returns the root's own Transform at index 0, so [1] is the first
		// child, which carries the FieldAnimation.
		fieldAnimate = fieldEffect.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
		if (_isLevel2)
		{
			fieldAnimate.ChangeColor();
		}
		else
		{
			fieldAnimate.enabled = true;
			fieldAnimate.powerFiled_PS.Play();
		}
		fieldEffect.transform.Translate(0f, 0f, 1f);
		fieldEffect.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

		// This is the fraction of HP lost, capped at 1 only when current HP is negative. At half
		// HP the values are speed 0.5, rate 2.85, life 1.5 and size 21.75.
		float percent = 1.0f - (this._enemyInstance.mData.mCurrentHP / this._enemyInstance.mData.mMaxHP);
		if (percent > 1.0f)
		{
			percent = 1.0f;
		}

		fieldAnimate.SetSpeedAndAlpha(speed + 0.7f * percent, alphaPercent + 0.5078125f * percent, rate + 3.3f * percent, life - percent, size + 3.5f * percent);

	}

	protected override void _DeActivate()
	{
		if (fieldAnimate != null)
		{
			fieldAnimate.mode = 2;
			if (fieldAnimate.powerFiled_PS != null)//如果还未生成，动画未开始播放
			{
				fieldAnimate.powerFiled_PS.Stop();
			}
		}

		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunction;
		SkillInstance.endBattleZoneEvent -= DeActivate;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
		SkillInstance.getHurtDamageEvent -= GetHurtDamageFunc;
		SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
	}

	private void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		// The test is at-or-below, so with fraction 0.3 and max HP 1000 an enemy at exactly 300
		// attacks again. The extra 0.2 s of separate time matches the coroutine's delay.
		if (enemyInstance == _enemyInstance && _enemyInstance.mData.mCurrentHP <= _enemyInstance.mData.mMaxHP * _doubleAttackWhenBloodIsLowerThan && !EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack))
		{
			additionalSeparateTime += 0.2f;
			CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
		}
	}

	private IEnumerator StartAdditionalEnemyAttack()
	{
		yield return new WaitForSeconds(0.2f);
		// The block and the enemy's state are checked again after the wait, because the enemy may
		// have died or hidden in the meantime.
		if (!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack) && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);
		}
	}

	private void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		// CalculateDisplayKiller is put off by one CoroutineControl.wait0 rather than run inside
		// the hurt event itself.
		CoroutineControl.instance.StartCoroutine(GetHurtDamageFunc2());
	}

	private IEnumerator GetHurtDamageFunc2()
	{
		yield return CoroutineControl.wait0;
		Labyrinth.CalculateDisplayKiller();
	}

	private void EndWholeRoundFunc()
	{
		// Once the enemy is dead the attribute deactivates and returns before fieldAnimate is
		// touched.
		if (_enemyInstance.mData.mCurrentHP <= 0.0f)
		{
			DeActivate();
			return;
		}

		if (this._isCountDefence)
		{
			CalculateDefence(_enemyInstance);
		}

		float percent = 1.0f - (this._enemyInstance.mData.mCurrentHP / this._enemyInstance.mData.mMaxHP);
		if (percent > 1.0f)
		{
			percent = 1.0f;
		}
		fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * percent, alphaPercent + 0.5078125f * percent, rate + 3.3f * percent, life - percent, size + 3.5f * percent);
	}

	private void AlterToPlayerDamageFunction(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (_enemyInstance == enemyInstance && !ignoreIncreaseDamage && enemyInstance.mData != null)
		{
			CalculateDamage(ref damage, enemyInstance);
		}
	}

	private void CalculateDefence(EnemyInstance enemyInstance)
	{
		float percent = enemyInstance.mData.mCurrentHP / enemyInstance.mData.mMaxHP;
		if (this._isCountDefence)
		{
			// The multiplier this source set earlier is removed first so rounds don't compound.
			// The curve is continuous: 1 at full HP, 2 at 75%, 3 at 50%, 10 at 35%, 13.3 at 30%
			// and 20 at or below 20%.
			enemyInstance.mData.mDefenceManager.Remove(this);
			if (percent <= 0.2f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(20f, this);
			}
			else if (percent <= 0.35f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(10f + (0.35f - percent) / (0.35f - 0.2f) * 10f, this);
			}
			else if (percent <= 0.5f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(3f + (0.5f - percent) / 0.15f * 7f, this);
			}
			else
			{
				enemyInstance.mData.mDefenceManager.Multiply(1f + (1f - percent) / 0.5f * 2f, this);
			}
		}
	}

	private void CalculateDamage(ref float damage, EnemyInstance enemyInstance)
	{
		float percent = enemyInstance.mData.mCurrentHP / enemyInstance.mData.mMaxHP;
		float calDamagePercent = 1.0f;
		// The first threshold in array order that HP is below wins. With thresholds {0.5, 0.25}
		// and multipliers {1.5, 2}, an enemy at 20% HP gets 1.5. When no threshold matches, the
		// multiplier stays 1.
		for (var index = 0; index < _belowHPPercent.Length; index++)
		{
			if (percent < this._belowHPPercent[index])
			{
				calDamagePercent = this._damagePercent[index];
				break;
			}
		}
		damage = damage * calDamagePercent;
	}
}
