/*
 * Strengthens the bound enemy's attacks on the player using a FloatInterface value that is
 * activated and deactivated with the attribute. One handler joins the shared player-damage event.
 * It either multiplies damage or replaces it with a share of the player's max HP. Both semi calls
 * run the full activate and deactivate.
 */
using System;
using UnityEngine;

public class IncreaseAttackEA : NewEnemyAttribute
{
	private FloatInterface _floatInterface;

	private readonly bool _isHPPercentAttack;

	private readonly bool _ignoreReduceDamage;

	private readonly bool _ignoreSideEffect;

	public IncreaseAttackEA(FloatInterface floatInterface, bool isHPPercentAttack = false, bool ignoreReduceDamage = false, bool ignoreSideEffect = false)
	{
		_floatInterface = floatInterface;
		_isHPPercentAttack = isHPPercentAttack;
		_ignoreReduceDamage = ignoreReduceDamage;
		_ignoreSideEffect = ignoreSideEffect;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON027);
		_floatInterface.Activate(null);
		if (_isHPPercentAttack)
		{
			SkillInstance.alterToPlayerDamage0Event = (VoidDelegateRefFloatMB0)Delegate.Combine(SkillInstance.alterToPlayerDamage0Event, new VoidDelegateRefFloatMB0(AlterToPlayerDamage0Func));
		}
		else
		{
			SkillInstance.alterToPlayerDamage0Event = (VoidDelegateRefFloatMB0)Delegate.Combine(SkillInstance.alterToPlayerDamage0Event, new VoidDelegateRefFloatMB0(AlterToPlayerDamageFunc));
		}
	}

	protected override void _DeActivate()
	{
		// Both removals run because only one handler was added; removing the absent one leaves the
		// list unchanged.
		SkillInstance.alterToPlayerDamage0Event = (VoidDelegateRefFloatMB0)Delegate.Remove(SkillInstance.alterToPlayerDamage0Event, new VoidDelegateRefFloatMB0(AlterToPlayerDamageFunc));
		SkillInstance.alterToPlayerDamage0Event = (VoidDelegateRefFloatMB0)Delegate.Remove(SkillInstance.alterToPlayerDamage0Event, new VoidDelegateRefFloatMB0(AlterToPlayerDamage0Func));
		_floatInterface.DeActivate();
	}

	public override void _SemiActivate()
	{
		_Activate();
	}

	public override void _SemiDeActivate()
	{
		_DeActivate();
	}

	/// <summary>
	/// Runs in the first pass, so the flags set here reach the later passes.
	/// </summary>
	private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		// Example: a value of 1.5 turns 200 into 300.
		if (enemyInstance == _enemyInstance)
		{
			damage *= _floatInterface.Value;
			if (_ignoreReduceDamage)
			{
				ignoreReduceDamage = 2;
			}
			// Assigned outright, so false here overwrites a true set by an earlier handler in the
			// same call.
			ignoreSideEffect = _ignoreSideEffect;
		}
	}

	private void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		if (enemyInstance == _enemyInstance)
		{
			// Damage is set, not scaled. Max HP 1000 with value 0.5 gives -500; value 1 gives
			// -1001, one past the full max HP.
			damage = 0f - PlayerData.mMaxHP * _floatInterface.Value;
			if (_floatInterface.Value >= 1f)
			{
				damage -= 1f;
			}
			ignoreIncreaseDamage = true;
			if (_ignoreReduceDamage)
			{
				ignoreReduceDamage = 2;
			}
			ignoreSideEffect = _ignoreSideEffect;
		}
	}
}
