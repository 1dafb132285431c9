/*
 * Limits damage to this enemy to 1 after defence while the player's HP is full, shown by icon
 * ICON087. _Activate subscribes the handler to the after-defence damage event, and _DeActivate
 * removes it.
 */
using UnityEngine;

public class CanOnlyBeAttackedWhenPlayerNotFullHP : NewEnemyAttribute
{
	public CanOnlyBeAttackedWhenPlayerNotFullHP()
	{
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON087);
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
	}

	private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		// Mathf.Approximately counts HP as full when it is within float tolerance of max. Once the
		// player's HP falls below max, damage passes through unchanged.
		if (enemyInstance == _enemyInstance && Mathf.Approximately(PlayerData.mCurrentHP, PlayerData.mMaxHP) && damage > 1.0f)
		{
			damage = 1f;
		}
	}
}
