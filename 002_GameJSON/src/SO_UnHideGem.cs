/// <summary>
/// Shows every hidden gem on the board again.
/// </summary>
public class SO_UnHideGem : SkillOutcome
{
	public SO_UnHideGem()
	{
	}

	protected override void _Activate()
	{
		Puzzle.UnHide(Puzzle.protectedInstance.puzzleGems);
	}

	protected override void _DeActivate()
	{
	}
}
