/// <summary>
/// Counts the whole rounds passed since activation. Valid once requiredTurns have passed; with
/// resetWhenValid the count starts again after it has been valid for a round. Charge(n) advances
/// the count by n (skills that charge a leader skill). Marked ApplyTime.NUM_TURN_PASSED.
/// Nothing in the tree builds this (no id, table or caller names its arguments); it is read only where ChargeLeaderSkill charges a condition of this type.
/// </summary>
public class SC_NumTurnPassed_M : SkillCondition
{
	readonly int _requiredTurns;
	readonly bool _resetWhenValid;
	OBDEZA.MIntParam _e_turnPassed = new OBDEZA.MIntParam();
	int _turnPassed { get { return _e_turnPassed.Value; } set { _e_turnPassed.Value = value; } }

	public SC_NumTurnPassed_M(int requiredTurns, bool resetWhenValid = true)
	{
		_requiredTurns = requiredTurns;
		_resetWhenValid = resetWhenValid;
		type = (int)ApplyTime.NUM_TURN_PASSED;
	}

	public void Charge(int turns)
	{
		_turnPassed += turns;
		if (_turnPassed > _requiredTurns) _turnPassed = _requiredTurns;
	}

	public override int GetInt()
	{
		return _turnPassed;
	}

	protected override void _Activate()
	{
		if (!RestoreGameplay.isRestoring)
		{
			_turnPassed = 0;
		}
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void EndWholeRoundFunc()
	{
		if (_resetWhenValid && _turnPassed >= _requiredTurns)
		{
			_turnPassed = 0;
			return;
		}
		_turnPassed++;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _turnPassed;
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_turnPassed = saveArray[saveArrayCounter++];
	}

	public override bool IsValid()
	{
		return _turnPassed >= _requiredTurns;
	}
}
