using System;
using OBDEZA;

/// <summary>
/// Team skill: every team member whose element is in the list gets its attack multiplied by the
/// given factor (1.5 means +50%) for as long as the skill is active.
/// </summary>
public class AddElementAttackToAllTeamSkill : PartySkill
{
	MIntParam[] _elements;
	MFloatParam _e_attackPercent = new MFloatParam(1f);
	float _attackPercent { get { return _e_attackPercent.Value; } set { _e_attackPercent.Value = value; } }

	SkillOutcome _skillOutcome;

	public AddElementAttackToAllTeamSkill(int[] elements, float attackPercent)
	{
		ArrayLib.ToMHMIntParamArray(elements, ref _elements);
		_attackPercent = attackPercent;
	}

	protected override void _Activate()
	{
		int[] elements = new int[_elements == null ? 0 : _elements.Length];
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = _elements[i].Value;
		}
		_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, elements, _attackPercent);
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
