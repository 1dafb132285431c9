/// <summary>
/// Enemy attribute that applies a skill outcome (often an SO_EnemyAttribute holding a block) as a
/// negative status while it is active, and removes it on deactivation.
/// Nothing in the tree builds this (no id, table or caller names its arguments); it is read only where RemoveFreezeSkill lifts an attribute of this type.
/// </summary>
public class NegativeStatusEA_V2 : NewEnemyAttribute
{
	public SkillOutcome _skillOutcome;
	readonly IconIndex _iconIndex;

	public NegativeStatusEA_V2(SkillOutcome skillOutcome, IconIndex iconIndex = IconIndex.NONE)
	{
		_skillOutcome = skillOutcome;
		_iconIndex = iconIndex;
	}

	protected override void _Activate()
	{
		if (_iconIndex != IconIndex.NONE && _enemyInstance != null)
		{
			_enemyInstance.DisplayBossIcon(_iconIndex);
		}
		if (_skillOutcome != null)
		{
			_skillOutcome.Activate(_enemyInstance);
		}
	}

	protected override void _DeActivate()
	{
		if (_skillOutcome != null)
		{
			_skillOutcome.DeActivate();
		}
	}
}
