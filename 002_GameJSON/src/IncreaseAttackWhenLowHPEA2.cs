/*
 * Boss enemy attribute that multiplies the damage one enemy deals to the player by a factor that
 * grows as its HP falls, can scale that enemy's defence by the same curve, and adds a delayed
 * second attack below a set HP fraction. _Activate subscribes four handlers to static
 * SkillInstance events and spawns a field effect. _DeActivate stops the effect and unsubscribes
 * the same four handlers. The effect's speed, alpha, rate, life and size follow the lost-HP
 * fraction and are refreshed after any hurt event and at each round end. Curve bands break at 0.2,
 * 0.5 and 0.8 of max HP, and _isLevel2 selects the higher set of values.
 */
using System;

public class IncreaseAttackWhenLowHPEA2 : NewEnemyAttribute
{
	private bool _isLevel2;

	private float _doubleAttackWhenBloodIsLowerThan;

	private bool _isCountDefence;

	/// <summary>
	/// Effect values at full HP. At zero HP, rate becomes 1.2 + 3.3 = 4.5, life becomes 1 and size
	/// becomes 23.5.
	/// </summary>
	private float rate = 1.2f;

	private float speed = 0.15f;

	private float alphaPercent = 90f / 256f;

	private float life = 2f;

	private float size = 20f;

	private FieldAnimation fieldAnimate;

	private UnityEngine.GameObject fieldEffect;

	public IncreaseAttackWhenLowHPEA2(bool isLevel2, float doubleAttackWhenBloodIsLowerThan, bool isCountDefence = false)
	{
		_isLevel2 = isLevel2;
		_doubleAttackWhenBloodIsLowerThan = doubleAttackWhenBloodIsLowerThan;
		_isCountDefence = isCountDefence;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON018);
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunction;
		SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
		SkillInstance.separateEnemyAttackEvent += EnemyAttack;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

		UnityEngine.Object original = UnityEngine.Resources.Load("LittleHPMoreAttackEffect");
		fieldEffect = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(original, new UnityEngine.Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), UnityEngine.Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
		UnityEngine.Transform[] componentsInChildren = fieldEffect.GetComponentsInChildren<UnityEngine.Transform>();
		// Index 1 skips the root's own Transform, which GetComponentsInChildren lists first, and
		// reads the first descendant.
		fieldAnimate = componentsInChildren[1].GetComponent<FieldAnimation>();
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
		if (_isCountDefence)
		{
			// Defence is set on activation and afterwards only at round ends, not after individual
			// hits.
			CalculateDefence(_enemyInstance);
		}
		// Only values above 1, which come from negative HP, are capped. For example, 250 of 1000
		// HP gives 0.75.
		float hpLostFraction = 1f - _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
		if (hpLostFraction > 1f)
		{
			hpLostFraction = 1f;
		}
		// Speed gains 0.7 per unit of lost HP here but 0.85 in later refreshes. At zero HP that
		// means 0.85 now and 1.0 afterwards.
		fieldAnimate.SetSpeedAndAlpha(speed + 0.7f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 3.3f * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
		if (RestoreGameplay.isRestoring)
		{
			// During a restore, the round-end handler runs once after a yield to recompute defence
			// and the effect.
			CoroutineControl.instance.StartCoroutine(DelayEffectUpdate());
		}
	}

	private System.Collections.IEnumerator DelayEffectUpdate()
	{
		yield return CoroutineControl.wait0;
		EndWholeRoundFunc();
	}

	protected override void _DeActivate()
	{
		if (fieldAnimate != null)
		{
			fieldAnimate.mode = 2;
			if (fieldAnimate.powerFiled_PS != null)
			{
				fieldAnimate.powerFiled_PS.Stop();
			}
		}
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunction;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.getHurtDamageEvent -= GetHurtDamageFunc;
		SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
	}

	private void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		// For this enemy at or below _doubleAttackWhenBloodIsLowerThan of max HP, and when
		// multipleAttack is not blocked, it widens the attack gap by 0.2 s and queues one more
		// attack after that 0.2 s.
		if ((UnityEngine.Object)enemyInstance == (UnityEngine.Object)_enemyInstance && _enemyInstance.mData.mCurrentHP <= _enemyInstance.mData.mMaxHP * _doubleAttackWhenBloodIsLowerThan && !EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack))
		{
			additionalSeparateTime += 0.2f;
			CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
		}
	}

	private System.Collections.IEnumerator StartAdditionalEnemyAttack()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		// State is checked again after the wait, since the block, death, pending death or hiding
		// may have happened meanwhile.
		if (!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack) && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);
		}
	}

	/// <summary>
	/// Fires for any enemy's hurt event and only defers the effect refresh into a coroutine.
	/// </summary>
	private void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		CoroutineControl.instance.StartCoroutine(GetHurtDamageFunc2());
	}

	private System.Collections.IEnumerator GetHurtDamageFunc2()
	{
		yield return CoroutineControl.wait0;
		Labyrinth.CalculateDisplayKiller();
		float hpLostFraction = 1f - _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
		if (hpLostFraction > 1f)
		{
			hpLostFraction = 1f;
		}
		fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 3.3f * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
	}

	private void EndWholeRoundFunc()
	{
		// At zero or lower HP the attribute deactivates and skips the defence and effect updates.
		if (_enemyInstance.mData.mCurrentHP <= 0f)
		{
			DeActivate();
			return;
		}
		if (_isCountDefence)
		{
			CalculateDefence(_enemyInstance);
		}
		float hpLostFraction = 1f - _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
		if (hpLostFraction > 1f)
		{
			hpLostFraction = 1f;
		}
		fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 3.3f * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
	}

	private void AlterToPlayerDamageFunction(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Damage is changed only for this enemy's attacks, and not when ignoreIncreaseDamage is
		// set or mData is null.
		if ((UnityEngine.Object)_enemyInstance == (UnityEngine.Object)enemyInstance && !ignoreIncreaseDamage && enemyInstance.mData != null)
		{
			CalculateDamage(ref damage, enemyInstance);
		}
	}

	/// <summary>
	/// Exactly one of the two branches runs, and each clears this attribute's earlier
	/// mDefenceManager entry before adding one for the current band. Whenever _isCountDefence is
	/// on, defence therefore holds exactly one current multiplier from this attribute.
	/// </summary>
	private void CalculateDefence(EnemyInstance enemyInstance)
	{
		float hpFraction = enemyInstance.mData.mCurrentHP / enemyInstance.mData.mMaxHP;
		// These use the same bands and values as the level-2 damage curve.
		if (_isLevel2)
		{
			enemyInstance.mData.mDefenceManager.Remove(this);
			if (hpFraction <= 0.2f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(20f, this);
			}
			else if (hpFraction <= 0.5f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(5f + (0.5f - hpFraction) / 0.3f * (20f - 5f), this);
			}
			else if (hpFraction <= 0.8f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(4f + (0.8f - hpFraction) / 0.3f * 1f, this);
			}
			else
			{
				enemyInstance.mData.mDefenceManager.Multiply(3f + (3f - hpFraction) / 2.2f * 1f, this);
			}
		}
		if (!_isLevel2)
		{
			enemyInstance.mData.mDefenceManager.Remove(this);
			if (hpFraction <= 0.2f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(10f, this);
			}
			else if (hpFraction <= 0.5f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(3f + (0.5f - hpFraction) / 0.3f * 7f, this);
			}
			else if (hpFraction <= 0.8f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(2f + (0.8f - hpFraction) / 0.3f * 1f, this);
			}
			else
			{
				enemyInstance.mData.mDefenceManager.Multiply(1f + (1f - hpFraction) / 0.19999999f * 1f, this);
			}
		}
	}

	private void CalculateDamage(ref float damage, EnemyInstance enemyInstance)
	{
		float hpFraction = enemyInstance.mData.mCurrentHP / enemyInstance.mData.mMaxHP;
		// Level 2 gives about 3.91x at full HP (3 + 2/2.2), 4x at 0.8, 5x at 0.5, and 20x at 0.2
		// and below. For example, 0.35 gives 5 + 0.15/0.3*15 = 12.5.
		if (_isLevel2)
		{
			if (hpFraction <= 0.2f)
			{
				damage *= 20f;
			}
			else if (hpFraction <= 0.5f)
			{
				damage *= 5f + (0.5f - hpFraction) / 0.3f * (20f - 5f);
			}
			else if (hpFraction <= 0.8f)
			{
				damage *= 4f + (0.8f - hpFraction) / 0.3f * 1f;
			}
			else
			{
				damage *= 3f + (3f - hpFraction) / 2.2f * 1f;
			}
		}
		else if (hpFraction <= 0.2f)
		{
			damage *= 10f;
		}
		else if (hpFraction <= 0.5f)
		{
			damage *= 3f + (0.5f - hpFraction) / 0.3f * 7f;
		}
		else if (hpFraction <= 0.8f)
		{
			damage *= 2f + (0.8f - hpFraction) / 0.3f * 1f;
		}
		else
		{
			damage *= 1f + (1f - hpFraction) / 0.19999999f * 1f;
		}
	}
}
