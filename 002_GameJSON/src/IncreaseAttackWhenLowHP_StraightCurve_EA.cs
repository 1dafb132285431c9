/*
 * Raises this enemy's outgoing damage as its own HP falls, and shows a field effect whose
 * animation grows with the share of HP lost. Activation hooks the damage-to-player, hurt and
 * round-end events and spawns the effect at the enemy's foot. Each round end rescales the effect,
 * or deactivates the attribute once HP is zero. Damage taken schedules a killer-display
 * recalculation one step later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IncreaseAttackWhenLowHP_StraightCurve_EA : NewEnemyAttribute
{
	private float _maxAttackRate;

	private float _percentBloodWhenReachMaxAttack;

	private FieldAnimation fieldAnimate;

	private GameObject fieldEffect;

	/// <summary>
	/// rate, alphaPercent, life and size are base values for the field animation; each is raised,
	/// and life is lowered, in proportion to the HP-lost fraction.
	/// </summary>
	private float rate = 1.2f;

	private float speed = 0.15f;

	private float alphaPercent = 0.3515625f;

	private float life = 2f;

	private float size = 20f;

	public IncreaseAttackWhenLowHP_StraightCurve_EA(float maxAttackRate, float percentBloodWhenReachMaxAttack)
	{
		_maxAttackRate = maxAttackRate;
		_percentBloodWhenReachMaxAttack = percentBloodWhenReachMaxAttack;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON018);
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunction;
		SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
		SkillInstance.endWholeRoundEvent += EffectChange;
		fieldEffect = (GameObject)Object.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
		// Index 0 of GetComponentsInChildren is the root's own transform, so index 1 is the first
		// child in traversal order.
		fieldAnimate = fieldEffect.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
		fieldAnimate.enabled = true;
		fieldAnimate.powerFiled_PS.Play();
		fieldEffect.transform.Translate(0f, 0f, 1f);
		fieldEffect.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		// This is the fraction of HP lost, capped at 1; for example, 25 of 100 HP gives 0.75, so
		// speed 0.675, life 1.25 and size 22.625.
		float hpLostFraction = 1f - _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
		if (hpLostFraction > 1f)
		{
			hpLostFraction = 1f;
		}
		fieldAnimate.SetSpeedAndAlpha(0.15f + 0.7f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 3.3f * hpLostFraction, life - hpLostFraction, size + 3.5f * hpLostFraction);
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
		SkillInstance.endWholeRoundEvent -= EffectChange;
		SkillInstance.getHurtDamageEvent -= GetHurtDamageFunc;
	}

	private void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		CoroutineControl.instance.StartCoroutine(GetHurtDamageFunc2());
	}

	private IEnumerator GetHurtDamageFunc2()
	{
		yield return CoroutineControl.wait0;
		Labyrinth.CalculateDisplayKiller();
	}

	private void EffectChange()
	{
		if (_enemyInstance.mData.mCurrentHP <= 0f)
		{
			DeActivate();
			return;
		}
		float hpLostFraction = 1f - _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
		if (hpLostFraction > 1f)
		{
			hpLostFraction = 1f;
		}
		// Uses the same mapping as activation except that the speed slope is 0.85, so 0.75 lost
		// gives speed 0.7875.
		fieldAnimate.SetSpeedAndAlpha(0.15f + 0.85f * hpLostFraction, alphaPercent + 0.5078125f * hpLostFraction, rate + 3.3f * hpLostFraction, life - hpLostFraction, size + 3.5f * hpLostFraction);
	}

	private void AlterToPlayerDamageFunction(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Applies only to this enemy's damage, and only when increases are not ignored.
		if (!(_enemyInstance != enemyInstance) && !ignoreIncreaseDamage && !(enemyInstance.mData == null))
		{
			// At or below the threshold the full multiplier applies; above it the multiplier falls
			// linearly from a fixed 20% HP point to 1 at full HP. For example, with max rate 2 and
			// HP at 60%, (0.6 - 0.2) / 0.8 = 0.5, so damage is multiplied by 1.5.
			float num = enemyInstance.mData.mCurrentHP / enemyInstance.mData.mMaxHP;
			if (num <= _percentBloodWhenReachMaxAttack)
			{
				damage *= _maxAttackRate;
				return;
			}
			num = (enemyInstance.mData.mCurrentHP - enemyInstance.mData.mMaxHP * 0.2f) / (enemyInstance.mData.mMaxHP * 0.8f);
			damage *= (1f - num) * (_maxAttackRate - 1f) + 1f;
		}
	}
}
