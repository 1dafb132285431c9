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
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] != null && gems[i].isHided)
			{
				PuzzleGem.UnHide(gems[i]);
			}
		}
	}

	protected override void _DeActivate()
	{
	}
}
