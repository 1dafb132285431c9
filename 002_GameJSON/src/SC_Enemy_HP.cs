/// <summary>
/// Checks the HP share of one enemy (set with SetEnemyInstance, or the activating enemy) against
/// percent: below it with isBelow, else at or above it.
/// Nothing in the tree builds this (no id, table or caller names its arguments); it is read only where WeakenGemEA_V2 gives its condition of this type the enemy.
/// </summary>
public class SC_Enemy_HP : SkillCondition
{
	readonly float _percent;
	readonly bool _isBelow;
	EnemyInstance _targetEnemy;

	public SC_Enemy_HP(float percent, bool isBelow = true)
	{
		_percent = percent;
		_isBelow = isBelow;
	}

	public void SetEnemyInstance(EnemyInstance enemy)
	{
		_targetEnemy = enemy;
	}

	protected override void _Activate()
	{
		if (_targetEnemy == null)
		{
			_targetEnemy = enemyInstance;
		}
	}

	protected override void _DeActivate()
	{
	}

	public override bool IsValid()
	{
		if (_targetEnemy == null || _targetEnemy.mData.mMaxHP <= 0) return false;
		float share = _targetEnemy.mData.mCurrentHP / (float)_targetEnemy.mData.mMaxHP;
		return _isBelow ? share < _percent : share >= _percent;
	}
}
