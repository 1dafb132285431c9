using OBDEZA;

/// <summary>
/// Team skill: the attack of the whole team is multiplied by the given factor while it is active.
/// </summary>
public class AddAttackToAllTeamSkill : PartySkill
{
	MFloatParam _e_attackPercent = new MFloatParam(1f);
	float _attackPercent { get { return _e_attackPercent.Value; } set { _e_attackPercent.Value = value; } }

	SkillOutcome _skillOutcome;

	public AddAttackToAllTeamSkill(float attackPercent)
	{
		_attackPercent = attackPercent;
	}

	protected override void _Activate()
	{
		_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, _attackPercent);
		_skillOutcome.Activate();
	}

	public override void DeActivate()
	{
		if (_skillOutcome != null)
		{
			_skillOutcome.DeActivate();
			_skillOutcome = null;
		}
	}
}
