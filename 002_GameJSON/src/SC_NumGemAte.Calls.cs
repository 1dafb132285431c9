
/// <summary>
/// The short forms: with no element given both long constructors mean "any element" ({-1}), so
/// these name the int one and the call is no longer ambiguous.
/// </summary>
public partial class SC_NumGemAte
{
	public SC_NumGemAte(int num) : this(num, false, true, -1)
	{
	}

	public SC_NumGemAte(int num, bool countDropCombo, bool isAboveValid) : this(num, countDropCombo, isAboveValid, -1)
	{
	}
}

/// <summary>
/// The co-op gem count as SC_NumGemAte asks for it. isNormalGem: only the gems the player's own move
/// ate count (the first detection, no drop combo); isAboveValid: more than amount matches too.
/// getNumAsForCondition: no co-op count is kept apart for conditions, so nothing settles it (callers pass false).
/// </summary>
public static class CoopModeControllerCallForms
{
	public static bool OnePlayerGemAmountMatch(this CoopModeController coop, int element, int amount, bool getNumAsForCondition, bool isNormalGem, bool isAboveValid)
	{
		return coop.OnePlayerGemAmountMatch(element, amount, false, isNormalGem, isAboveValid);
	}
}
