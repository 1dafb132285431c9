/// <summary>
/// Multiplies damage to this enemy by _damagePercent for every hit except attack type 1 and hits of
/// the excepted element. For example, a percent of 0.2 turns 1000 damage into 200. Activation shows
/// an icon for excepted elements 1 to 5.
/// </summary>
public class ReducePlayerAttackExceptElementEA : NewEnemyAttribute
{
	private int _exceptElement;

	private float _damagePercent;

	public ReducePlayerAttackExceptElementEA(int exceptElement, float damagePercent)
	{
		_exceptElement = exceptElement;
		_damagePercent = damagePercent;
	}

	protected override void _Activate()
	{
		// Other element values show no icon, but the damage rule still applies.
		switch (_exceptElement)
		{
		case 2:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON132);
			break;
		case 3:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON134);
			break;
		case 4:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON136);
			break;
		case 5:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON135);
			break;
		case 1:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON133);
			break;
		}
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
	}

	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1)
	{
		if (_enemyInstance == enemyInstance && attackType != 1 && element != _exceptElement)
		{
			damage *= _damagePercent;
		}
	}
}
