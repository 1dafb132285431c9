/// <summary>
/// Enemy skill that limits the gem-moving time to limitTime seconds: a longer time is cut down
/// to it, or, with forceExactTime, the time is set to exactly limitTime whatever other skills
/// added. It is registered in the puzzle's chain of time changers at the given priority.
/// useAsWaveSkill (true from every caller) adds nothing: a wave skill's direct _DeActivate
/// (HealPlayerEveryTurnEA) is what the base runs whenever the time changer is on.
/// </summary>
public class LimitedMoveGemTime : NewEnemyAttribute
{
	OBDEZA.MFloatParam _e_limitTime = new OBDEZA.MFloatParam();
	float _limitTime { get { return _e_limitTime.Value; } set { _e_limitTime.Value = value; } }
	readonly bool _forceExactTime;
	readonly int _priority;

	public LimitedMoveGemTime(float limitTime, bool useAsWaveSkill = false, bool forceExactTime = false, int priority = 2)
	{
		_limitTime = limitTime;
		_forceExactTime = forceExactTime;
		_priority = priority;
	}

	protected override void _Activate()
	{
		if (_enemyInstance != null)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON013);
		}
		Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, _priority);
	}

	protected override void _DeActivate()
	{
		Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
	}

	void ChangeTimeFunc()
	{
		if (_forceExactTime || Puzzle.protectedData.timeBarCountDownTime > _limitTime)
		{
			Puzzle.protectedData.timeBarCountDownTime = _limitTime;
		}
	}
}
