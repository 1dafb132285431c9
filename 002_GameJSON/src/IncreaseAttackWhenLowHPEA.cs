/*
 * Boss enemy attribute that scales the damage one enemy deals to the player as its HP falls, can
 * scale that enemy's defence the same way, and adds a delayed second attack below an HP threshold.
 * _Activate subscribes four handlers to static SkillInstance events and spawns a field effect
 * whose speed, alpha, rate, life and size grow with lost HP. _DeActivate stops that effect and
 * unsubscribes the same four handlers. Multipliers come from the paired
 * _healthPercentage/_damagePercentage table when both arrays are set and equal in length;
 * otherwise built-in piecewise curves are used, chosen by _isLevel2. The effect is refreshed after
 * any hurt event and at each round end, and the round end also recomputes defence or deactivates
 * the attribute at zero HP.
 */
using System;

public class IncreaseAttackWhenLowHPEA : NewEnemyAttribute
{
	private bool _isLevel2;

	private float _doubleAttackWhenBloodIsLowerThan;

	private bool _isCountDefence;

	private bool _reverse;

	private bool _performDoubleAttack;

	/// <summary>
	/// Base values of the field effect at full HP. Each refresh adds a multiple of the lost-HP
	/// fraction to them, so at zero HP rate becomes 1.2 + 3.3 = 4.5, life drops to 1 and size grows
	/// to 23.5.
	/// </summary>
	private float rate = 1.2f;

	private float speed = 0.15f;

	private float alphaPercent = 90f / 256f;

	private float life = 2f;

	private float size = 20f;

	private FieldAnimation fieldAnimate;

	private UnityEngine.GameObject fieldEffect;

	/// <summary>
	/// HP-fraction thresholds, paired index by index with _damagePercentage. The table is used only
	/// when both arrays are non-null and have equal length. The first entry in array order whose
	/// threshold is at or above the current fraction wins.
	/// </summary>
	private float[] _healthPercentage;

	/// <summary>
	/// Multiplier for the matching _healthPercentage threshold. It is applied to player damage, and
	/// also to defence when _isCountDefence is set.
	/// </summary>
	private float[] _damagePercentage;

	public IncreaseAttackWhenLowHPEA(bool isLevel2, float doubleAttackWhenBloodIsLowerThan, bool isCountDefence = false, bool reverse = false, bool performDoubleAttack = true, float[] healthPercentage = null, float[] damagePercentage = null)
	{
		_isLevel2 = isLevel2;
		_doubleAttackWhenBloodIsLowerThan = doubleAttackWhenBloodIsLowerThan;
		_isCountDefence = isCountDefence;
		_reverse = reverse;
		_performDoubleAttack = performDoubleAttack;
		_healthPercentage = healthPercentage;
		_damagePercentage = damagePercentage;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON018);
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunction;
		SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
		SkillInstance.separateEnemyAttackEvent += EnemyAttack;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

		UnityEngine.Object original = UnityEngine.Resources.Load("LittleHPMoreAttackEffect");
		// Places the effect at the enemy's effect x and z but at the shared enemy foot height,
		// rotated like BriviriaParticleBank's EffectPos_T.
		fieldEffect = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(original, new UnityEngine.Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), UnityEngine.Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
		UnityEngine.Transform[] componentsInChildren = fieldEffect.GetComponentsInChildren<UnityEngine.Transform>();
		// GetComponentsInChildren returns the root's own Transform first, so index 1 is the first
		// descendant, and the FieldAnimation is read from it.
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
			// Defence is set here and recomputed only at round ends, so hits in between leave it
			// unchanged.
			CalculateDefence(_enemyInstance);
		}
		// Only the upper end is capped: HP below zero would push the fraction past 1. For example,
		// 300 of 1000 HP gives 0.7.
		float hpLostFraction = 1f - _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
		if (hpLostFraction > 1f)
		{
			hpLostFraction = 1f;
		}
		if (_healthPercentage != null && _damagePercentage != null && _healthPercentage.Length == _damagePercentage.Length)
		{
			// In table mode the effect shows only once the HP fraction is at or below the last
			// threshold. Above it, every effect parameter is set to zero.
			if (_enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP <= _healthPercentage[_healthPercentage.Length - 1])
			{
				// The rate term is 2 * 1.65, which is 3.3. At hpLostFraction 1 this gives speed 0.85, rate
				// 4.5, life 1 and size 23.5.
				fieldAnimate.SetSpeedAndAlpha(speed + 0.7f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 2f * (3.3f / 2f) * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
			}
			else
			{
				fieldAnimate.SetSpeedAndAlpha(0f, 0f, 0f, 0f, 0f);
			}
		}
		else
		{
			fieldAnimate.SetSpeedAndAlpha(speed + 0.7f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 2f * (3.3f / 2f) * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
		}
		if (RestoreGameplay.isRestoring)
		{
			// While a saved game is being restored, the round-end handler runs once more after a
			// yield, recomputing defence and the effect.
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

	/// <summary>
	/// Applies only to this enemy at or below _doubleAttackWhenBloodIsLowerThan of max HP. For
	/// example, 0.5 with 1000 max HP triggers at 500 HP or less. It is skipped when multipleAttack
	/// is blocked or _performDoubleAttack is false. It lengthens the attack gap by 0.2 s and queues
	/// a second attack 0.2 s later.
	/// </summary>
	private void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if ((UnityEngine.Object)enemyInstance == (UnityEngine.Object)_enemyInstance && _enemyInstance.mData.mCurrentHP <= _enemyInstance.mData.mMaxHP * _doubleAttackWhenBloodIsLowerThan && !EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack) && _performDoubleAttack)
		{
			additionalSeparateTime += 0.2f;
			CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
		}
	}

	private System.Collections.IEnumerator StartAdditionalEnemyAttack()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		// The block and the death, pending-death and hidden states are checked again, because any
		// of them can change during the 0.2 s wait.
		if (!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack) && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);
		}
	}

	/// <summary>
	/// Runs for every hurt event, whichever enemy was hit, and only starts the coroutine that
	/// refreshes this enemy's effect.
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
		if (_healthPercentage != null && _damagePercentage != null && _healthPercentage.Length == _damagePercentage.Length)
		{
			if (_enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP <= _healthPercentage[_healthPercentage.Length - 1])
			{
				// After activation the speed term uses 0.85 instead of 0.7, so at zero HP speed
				// reaches 1.0 rather than 0.85.
				fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 2f * (3.3f / 2f) * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
			}
			else
			{
				fieldAnimate.SetSpeedAndAlpha(0f, 0f, 0f, 0f, 0f);
			}
		}
		else
		{
			fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 2f * (3.3f / 2f) * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
		}
	}

	private void EndWholeRoundFunc()
	{
		// At zero or lower HP the attribute deactivates itself and returns before any defence or
		// effect update.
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
		if (_healthPercentage != null && _damagePercentage != null && _healthPercentage.Length == _damagePercentage.Length)
		{
			if (_enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP <= _healthPercentage[_healthPercentage.Length - 1])
			{
				fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 2f * (3.3f / 2f) * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
			}
			else
			{
				fieldAnimate.SetSpeedAndAlpha(0f, 0f, 0f, 0f, 0f);
			}
		}
		else
		{
			fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 2f * (3.3f / 2f) * hpLostFraction, life - 1f * hpLostFraction, size + 3.5f * hpLostFraction);
		}
	}

	/// <summary>
	/// Changes damage in place only for attacks by this enemy. It is skipped when
	/// ignoreIncreaseDamage is set or mData is null.
	/// </summary>
	private void AlterToPlayerDamageFunction(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if ((UnityEngine.Object)_enemyInstance == (UnityEngine.Object)enemyInstance && !ignoreIncreaseDamage && enemyInstance.mData != null)
		{
			CalculateDamage(ref damage, enemyInstance);
		}
	}

	/// <summary>
	/// Removes this attribute's earlier mDefenceManager entry, then adds one tagged with this for
	/// the current HP band. In table mode, a fraction above every threshold leaves no entry. With
	/// neither a table nor _isLevel2, defence is not touched.
	/// </summary>
	private void CalculateDefence(EnemyInstance enemyInstance)
	{
		float hpFraction = enemyInstance.mData.mCurrentHP / enemyInstance.mData.mMaxHP;
		if (_healthPercentage != null && _damagePercentage != null && _healthPercentage.Length == _damagePercentage.Length)
		{
			enemyInstance.mData.mDefenceManager.Remove(this);
			for (int i = 0; i < _healthPercentage.Length; i++)
			{
				if (hpFraction <= _healthPercentage[i])
				{
					enemyInstance.mData.mDefenceManager.Multiply(_damagePercentage[i], this);
					break;
				}
			}
		}
		else if (_isLevel2)
		{
			enemyInstance.mData.mDefenceManager.Remove(this);
			// This curve rises continuously from 1x at full HP to 3x at 0.5, 10x at 0.35, and 20x
			// at 0.2 and below. For example, 0.3 gives 10 + 0.05/0.15*10 ≈ 13.3.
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
		if (_healthPercentage != null && _damagePercentage != null && _healthPercentage.Length == _damagePercentage.Length)
		{
			// With thresholds {0.3, 0.6} and multipliers {5, 2}, a fraction of 0.5 skips 0.3,
			// matches 0.6 and doubles the damage. A fraction of 0.7 matches nothing and leaves the
			// damage unchanged.
			for (int i = 0; i < _healthPercentage.Length; i++)
			{
				if (hpFraction <= _healthPercentage[i])
				{
					damage *= _damagePercentage[i];
					break;
				}
			}
		}
		else if (_isLevel2)
		{
			// This uses the same level-2 bands and values as CalculateDefence, here applied to
			// damage.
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
