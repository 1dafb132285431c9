/// <summary>
/// Halves damage that player monsters of one race deal to this enemy and shows a race icon. Races
/// outside the switch get no icon but are still halved.
/// </summary>
public class ReducePlayerRaceAttackEA : NewEnemyAttribute
{
	public ReducePlayerRaceAttackEA(int race)
	{
		_race = race;
	}

	protected override void _Activate()
	{
		switch (_race)
		{
		case 1:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON062);
			break;
		case 2:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON058);
			break;
		case 3:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON060);
			break;
		case 4:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON061);
			break;
		case 5:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON063);
			break;
		case 8:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON059);
			break;
		}
		SkillInstance.alterToEnemyDamageEvent += new VoidDelegateRefFloatS(AlterToEnemyDamageFunc);
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= new VoidDelegateRefFloatS(AlterToEnemyDamageFunc);
	}

	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1)
	{
		// Hits with a null attacker or aimed at another enemy are unchanged. A hit of 300 from a
		// matching attacker becomes 150. isTesting is not checked, so test calls are halved too.
		if (_enemyInstance == enemyInstance && attacker != null && attacker.mData.race == _race)
		{
			damage /= 2f;
		}
	}

	private int _race;
}
