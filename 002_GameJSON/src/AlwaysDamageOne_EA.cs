/// <summary>
/// Caps damage dealt to its own enemy at 1 after defence. While active it shows boss icon ICON028
/// and listens to the after-defence damage event. Hits on other enemies, and damage already at or
/// below 1, pass unchanged.
/// </summary>
public class AlwaysDamageOne_EA : NewEnemyAttribute
{
	public AlwaysDamageOne_EA()
	{
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON028);
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
	}

	private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		if (enemyInstance == _enemyInstance && damage > 1.0f)
		{
			damage = 1f;
		}
	}
}
