/// <summary>
/// Hides the enemy and carries another enemy attribute that is active while the enemy is hidden.
/// Skills that look for a lock or block look inside it with GetEnemyAttribute().
/// </summary>
public class HideEnemy_EA : NewEnemyAttribute
{
	EnemyAttribute _enemyAttribute;

	public HideEnemy_EA(EnemyAttribute enemyAttribute = null)
	{
		_enemyAttribute = enemyAttribute;
	}

	public EnemyAttribute GetEnemyAttribute()
	{
		return _enemyAttribute;
	}

	public override bool CanFreezeSkill()
	{
		return _enemyAttribute != null && _enemyAttribute.CanFreezeSkill();
	}

	public override void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null)
	{
		if (_enemyAttribute != null)
		{
			_enemyAttribute.FreezeSkillActivate(specificMonsters);
		}
	}

	public override void GetEnemeyWithSpecificAttribute(EnemyAttributeType enemeyAttributeType, ref EnemyAttribute[] enemyAttribute, ref int[] enemyInstanceIndex, ref int counter)
	{
		if (_enemyAttribute != null)
		{
			_enemyAttribute.GetEnemeyWithSpecificAttribute(enemeyAttributeType, ref enemyAttribute, ref enemyInstanceIndex, ref counter);
		}
	}

	protected override void _Activate()
	{
		if (_enemyAttribute != null)
		{
			_enemyAttribute.Activate(_enemyInstance);
		}
	}

	protected override void _DeActivate()
	{
		if (_enemyAttribute != null)
		{
			bool skipEnd = false;
			_enemyAttribute.DeActivate(ref skipEnd);
		}
	}
}
