/// <summary>
/// Valid when, in the current round, a single hit of the team on an enemy was at least a given
/// value: with ValueType.ABSOLUTE the value itself, with ENEMY_HP that many times the enemy's max
/// HP (values[0] = 2.5 means 250% of its max HP). Cleared at the end of the whole round.
/// </summary>
public class SC_PlayerDamageOverValue : SkillCondition
{
	public enum ValueType
	{
		ABSOLUTE = 0,
		ENEMY_HP = 1,
	}

	readonly ValueType _valueType;
	readonly float[] _values;
	bool _reached;

	public SC_PlayerDamageOverValue(ValueType valueType, float[] values)
	{
		_valueType = valueType;
		_values = values ?? new float[] { 0f };
	}

	protected override void _Activate()
	{
		_reached = false;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AfterDefenceFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AfterDefenceFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void AfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
	{
		if (attacker == null || enemyInstance == null) return;
		float threshold = _values[0];
		if (_valueType == ValueType.ENEMY_HP)
		{
			threshold *= enemyInstance.mData.mMaxHP;
		}
		if (damage >= threshold)
		{
			_reached = true;
		}
	}

	void EndWholeRoundFunc()
	{
		_reached = false;
	}

	public override bool IsValid()
	{
		return _reached;
	}
}
