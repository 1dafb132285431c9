using System.Collections.Generic;

/// <summary>
/// Removes enemy attributes: every attribute of the battle-zone enemies that has the same type as
/// one of the given samples is deactivated (the samples are only used for their type).
/// </summary>
public class SO_RemoveEA : SkillOutcome
{
	readonly EnemyAttribute[] _samples;

	public SO_RemoveEA(EnemyAttribute[] samples)
	{
		_samples = samples ?? new EnemyAttribute[0];
	}

	bool Matches(EnemyAttribute attribute)
	{
		if (attribute == null) return false;
		for (int i = 0; i < _samples.Length; i++)
		{
			if (_samples[i] != null && _samples[i].GetType() == attribute.GetType()) return true;
		}
		return false;
	}

	protected override void _Activate()
	{
		EnemyAttribute[] enemyAttributes = null;
		int[] levelZonePossArray = null;
		SkillInstance.GetEnemeyWithSpecificAttribute(EnemyAttributeType.none, ref enemyAttributes, ref levelZonePossArray);
		if (enemyAttributes == null) return;
		for (int i = 0; i < enemyAttributes.Length; i++)
		{
			if (!Matches(enemyAttributes[i])) continue;
			enemyAttributes[i].ForceDeActivate();
			enemyAttributes[i].isDeActivated = true;
		}
	}

	protected override void _DeActivate()
	{
	}
}
