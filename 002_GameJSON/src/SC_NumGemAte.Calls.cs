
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
