/*
 * Boss enemy attribute that scales the damage one enemy deals to the player as its HP falls, and
 * adds a delayed second attack below a set HP fraction. Only with both _isLevel2 and
 * _isCountDefence does it also scale that enemy's defence. _Activate subscribes four handlers to
 * static SkillInstance events and spawns a field effect whose visuals grow with lost HP.
 * _DeActivate stops the effect and unsubscribes the same four handlers. Each hurt event and each
 * round end refreshes the effect, and the round end also recomputes defence or deactivates the
 * attribute at zero HP.
 */
using System;

public class MoreBloodMoreAttack_New : NewEnemyAttribute
{
	private bool _isLevel2;

	private float _doubleAttackWhenBloodIsLowerThan;

	private bool _isCountDefence;

	/// <summary>
	/// Effect values at full HP. Lost HP raises rate by up to 3.3 and size by up to 3.5, and lowers
	/// life by up to 1.
	/// </summary>
	private float rate = 1.2f;

	private float speed = 0.15f;

	private float alphaPercent = 90f / 256f;

	private float life = 2f;

	private float size = 20f;

	private FieldAnimation fieldAnimate;

	private UnityEngine.GameObject fieldEffect;

	public MoreBloodMoreAttack_New(bool isLevel2, float doubleAttackWhenBloodIsLowerThan, bool isCountDefence = false)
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
		// GetComponentsInChildren puts the root's own Transform at index 0, so index 1 is its
		// first descendant.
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
			// Defence is computed here and again only at round ends.
			CalculateDefence(_enemyInstance);
		}
		// A fraction above 1, which comes from negative HP, is pinned to 1. For example, 400 of
		// 1000 HP gives 0.6.
		float hpLostFraction = 1f - _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
		if (hpLostFraction > 1f)
		{
			hpLostFraction = 1f;
		}
		// Speed uses 0.7 per unit of lost HP here and 0.85 in the later refreshes.
		fieldAnimate.SetSpeedAndAlpha(speed + 0.7f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 3.3f * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
		if (RestoreGameplay.isRestoring)
		{
			// When restoring a saved game, the round-end handler runs once more after a yield.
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
		// For this enemy at or below _doubleAttackWhenBloodIsLowerThan of max HP, unless
		// multipleAttack is blocked, it adds 0.2 s to the attack gap and queues a second attack
		// after 0.2 s. For example, a threshold of 0.4 with 500 max HP triggers at 200 HP or less.
		if ((UnityEngine.Object)enemyInstance == (UnityEngine.Object)_enemyInstance && _enemyInstance.mData.mCurrentHP <= _enemyInstance.mData.mMaxHP * _doubleAttackWhenBloodIsLowerThan && !EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack))
		{
			additionalSeparateTime += 0.2f;
			CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
		}
	}

	private System.Collections.IEnumerator StartAdditionalEnemyAttack()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		// Rechecked after the delay, because blocking, death or hiding can occur during the wait.
		if (!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack) && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);
		}
	}

	/// <summary>
	/// Any enemy's hurt event triggers the deferred refresh of this enemy's effect.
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
		// At zero or lower HP the attribute deactivates itself before touching defence or the
		// effect.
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
		// Only this enemy's attacks are scaled, and not when ignoreIncreaseDamage is set or mData
		// is null.
		if ((UnityEngine.Object)_enemyInstance == (UnityEngine.Object)enemyInstance && !ignoreIncreaseDamage && enemyInstance.mData != null)
		{
			CalculateDamage(ref damage, enemyInstance);
		}
	}

	/// <summary>
	/// Only the level-2 path changes defence; otherwise mDefenceManager is left untouched even when
	/// _isCountDefence is set. It removes this attribute's earlier entry first, then adds one for
	/// the current band.
	/// </summary>
	private void CalculateDefence(EnemyInstance enemyInstance)
	{
		float hpFraction = enemyInstance.mData.mCurrentHP / enemyInstance.mData.mMaxHP;
		if (_isLevel2)
		{
			enemyInstance.mData.mDefenceManager.Remove(this);
			if (hpFraction <= 0.2f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(20f, this);
			}
			else if (hpFraction <= 0.35f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(10f + (0.35f - hpFraction) / 0.14999999f * 10f, this);
			}
			else if (hpFraction <= 0.5f)
			{
				enemyInstance.mData.mDefenceManager.Multiply(3f + (0.5f - hpFraction) / 0.15f * 7f, this);
			}
			else
			{
				enemyInstance.mData.mDefenceManager.Multiply(1f + (1f - hpFraction) / 0.5f * 2f, this);
			}
		}
	}

	private void CalculateDamage(ref float damage, EnemyInstance enemyInstance)
	{
		float hpFraction = enemyInstance.mData.mCurrentHP / enemyInstance.mData.mMaxHP;
		// Level 2 gives 1x at full HP, 3x at 0.5, 10x at 0.35, and 20x at 0.2 and below. For
		// example, 0.3 gives 10 + 0.05/0.15*10 ≈ 13.3.
		if (_isLevel2)
		{
			if (hpFraction <= 0.2f)
			{
				damage *= 20f;
			}
			else if (hpFraction <= 0.35f)
			{
				damage *= 10f + (0.35f - hpFraction) / 0.14999999f * 10f;
			}
			else if (hpFraction <= 0.5f)
			{
				damage *= 3f + (0.5f - hpFraction) / 0.15f * 7f;
			}
			else
			{
				damage *= 1f + (1f - hpFraction) / 0.5f * 2f;
			}
		}
		else if (hpFraction <= 0.2f)
		{
			damage *= 10f;
		}
		else if (hpFraction <= 0.35f)
		{
			damage *= 5f + (0.35f - hpFraction) / 0.14999999f * 5f;
		}
		else if (hpFraction <= 0.5f)
		{
			damage *= 2f + (0.5f - hpFraction) / 0.15f * 3f;
		}
		else
		{
			damage *= 1f + (1f - hpFraction) / 0.5f * 1f;
		}
	}
}
