using OBDEZA;

/// <summary>
/// Team skill: the recovery of the whole team is multiplied by the given factor while it is active.
/// </summary>
public class AddRecoverAllTeamSkill : PartySkill
{
	MFloatParam _e_recoverPercent = new MFloatParam(1f);
	float _recoverPercent { get { return _e_recoverPercent.Value; } set { _e_recoverPercent.Value = value; } }

	SkillOutcome _skillOutcome;

	public AddRecoverAllTeamSkill(float recoverPercent)
	{
		_recoverPercent = recoverPercent;
	}

	protected override void _Activate()
	{
		_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 1f, _recoverPercent);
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
