/// <summary>
/// Skill outcome that registers its element and needed gem amount with Puzzle on activation and
/// removes the same pair on deactivation.
/// </summary>
public class SO_FullAttackGEmAmountDown : SkillOutcome
{
	readonly int _matchToElement;
	readonly int _needGemAmount;

	public SO_FullAttackGEmAmountDown(int matchToElement, int needGemAmount)
	{
		_matchToElement = matchToElement;
		_needGemAmount = needGemAmount;
	}

    protected override void _Activate()
    {
        Puzzle.AddNewFullAttackGemAmount(_matchToElement, _needGemAmount);
    }

    protected override void _DeActivate()
    {
        Puzzle.RemoveFullAttackGemAmount(_matchToElement, _needGemAmount);
    }
}
