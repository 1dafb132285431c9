/// <summary>
/// Makes this enemy take no damage after defence while Puzzle.duringPuzzleRound is true, shown by
/// icon ICON143. Outside that flag, hits on it pass unchanged, as do hits on other enemies.
/// </summary>
public class OnlyInstantSkillCanDamage_EA : NewEnemyAttribute
{
	public OnlyInstantSkillCanDamage_EA()
	{
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON143);
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
	}

	private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		if (enemyInstance == _enemyInstance && Puzzle.duringPuzzleRound)
		{
			damage = 0f;
		}
	}
}
