/*
 * Scales damage that player monsters deal to the bound enemy by a FloatInterface value, through
 * the shared enemy-damage event. The handler is added on activation and removed on deactivation.
 */
using System;
using UnityEngine;

public class ReducePlayerAttackEA : NewEnemyAttribute
{
	private FloatInterface _floatInterface;

	public ReducePlayerAttackEA(FloatInterface floatInterface)
	{
		_floatInterface = floatInterface;
	}

	protected override void _Activate()
	{
		SkillInstance.alterToEnemyDamageEvent = (VoidDelegateRefFloatS)Delegate.Combine(SkillInstance.alterToEnemyDamageEvent, new VoidDelegateRefFloatS(AlterToEnemyDamageFunc));
		_floatInterface.Activate(null);
		// The handler is added before this check, so it is in place even when there is no enemy.
		if (_enemyInstance != null)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON215);
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent = (VoidDelegateRefFloatS)Delegate.Remove(SkillInstance.alterToEnemyDamageEvent, new VoidDelegateRefFloatS(AlterToEnemyDamageFunc));
		_floatInterface.DeActivate();
	}

	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1)
	{
		// Damage with no attacker passes unchanged. Example: a value of 0.5 turns 400 into 200.
		if (enemyInstance == _enemyInstance && attacker != null)
		{
			damage *= _floatInterface.Value;
		}
	}
}
