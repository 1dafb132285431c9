/// <summary>
/// Enemy attribute: when the enemy dies it explodes and the player loses damagePercent of max HP.
/// Nothing in the tree builds this (no id, table or caller names its arguments); it is read only where PompeiiCityTerrain looks for it in a MultiEnemyAttributeEA.
/// </summary>
public class SelfExplosion : NewEnemyAttribute
{
	readonly float _damagePercent;

	public SelfExplosion(float damagePercent = 0.1f)
	{
		_damagePercent = damagePercent;
	}

	protected override void _Activate()
	{
		if (_enemyInstance != null)
		{
			_enemyInstance.dieEvent += DieFunc;
		}
	}

	protected override void _DeActivate()
	{
		if (_enemyInstance != null)
		{
			_enemyInstance.dieEvent -= DieFunc;
		}
	}

	void DieFunc(EnemyInstance enemyInstance)
	{
		if (enemyInstance != _enemyInstance || _damagePercent <= 0) return;
		Labyrinth.instance.MinusPlayerHP(-_damagePercent * PlayerData.mMaxHP, false, false);
	}
}
