/// <summary>
/// The form with the count taken from comboCond and the special mode given as useSpecialEffect
/// (the specificElement values: -2 / -3 turn the most common colour into itself, so no target
/// colour or amount is given). Nothing settles forShowEffect.
/// </summary>
public partial class SO_EndRoundChangeGemElement
{
	public SO_EndRoundChangeGemElement(int[] element, int[] order, SkillCondition comboCond, bool forShowEffect = false, int useSpecialEffect = -1)
		: this(element, order, element != null && element.Length > 0 ? element[0] : 0, comboCond, false, 0, false, useSpecialEffect)
	{
	}
}
