/*
 * Shows an icon on the bound enemy. While active, it flags each damage calculation for that
 * enemy's attacks on the player to ignore reductions and side effects. _DeActivate removes the
 * handler from the shared event.
 */
using System;
using UnityEngine;

public class IgnorePassiveSkillEA : NewEnemyAttribute
{
	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON026);
		SkillInstance.alterToPlayerDamage0Event = (VoidDelegateRefFloatMB0)Delegate.Combine(SkillInstance.alterToPlayerDamage0Event, new VoidDelegateRefFloatMB0(AlterToPlayerDamageFunc));
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamage0Event = (VoidDelegateRefFloatMB0)Delegate.Remove(SkillInstance.alterToPlayerDamage0Event, new VoidDelegateRefFloatMB0(AlterToPlayerDamageFunc));
	}

	private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		// Damage keeps its value; only the flags change.
		if (enemyInstance == _enemyInstance)
		{
			ignoreReduceDamage = 2;
			ignoreSideEffect = true;
		}
	}
}
