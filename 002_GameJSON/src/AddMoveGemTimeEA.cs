/// <summary>
/// While active, shows one of two boss icons, chosen by whether _newTime is negative, and registers
/// a Puzzle callback that adds _newTime to timeBarCountDownTime; deactivation unregisters that
/// callback.
/// </summary>
public class AddMoveGemTimeEA : NewEnemyAttribute
{
	private float _newTime;

	public AddMoveGemTimeEA(float newTime)
	{
		_newTime = newTime;
	}

	protected override void _Activate()
	{
		if (_newTime < 0f)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON013);
		}
		else
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON014);
		}
		Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, 3);
	}

	protected override void _DeActivate()
	{
		Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
	}

	private void ChangeTimeFunc()
	{
		Puzzle.protectedData.timeBarCountDownTime += _newTime;
	}
}
