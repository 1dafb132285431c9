/// <summary>
/// While active, the drop tables are frozen: every later drop-chance changer sees the table as it
/// was before them (this outcome registers last and puts the plain table back).
/// </summary>
public class SO_cannotChangeDropChane : SkillOutcome
{
	ChangeDropChanceObject _changeDropChanceObject;

	public SO_cannotChangeDropChane()
	{
	}

	protected override void _Activate()
	{
		_changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ResetToDefault, RestoreNothing, int.MaxValue);
	}

	protected override void _DeActivate()
	{
		if (_changeDropChanceObject != null)
		{
			Puzzle.DeActivateChangeDropChanceSkill(_changeDropChanceObject);
			_changeDropChanceObject = null;
		}
	}

	void ResetToDefault(ref int[] dropChance, int col)
	{
		dropChance = new int[] { 1, 2, 3, 4, 5, 6 };
	}

	void RestoreNothing(ref int[] dropChance, int col)
	{
	}
}
