/// <summary>
/// The form one party skill is written in (its team lets elements 4 and 5 act as each other, and
/// it gives 5 for columns 0-2 and 4 for columns 3-5): amountAdded is the element dropped,
/// newGemFirstDroppedIndex how many first-dropped gems per column become it, effectApplyLevel
/// above 0 drops them at level 2. No race. Nothing settles dropOldGem (its caller passes false).
/// </summary>
public partial class SO_AmendDropGem_V16_0
{
	public SO_AmendDropGem_V16_0(int[] col, int amountAdded, int effectApplyLevel, bool dropOldGem, FloatInterface newGemFirstDroppedIndex)
		: this(col, amountAdded, 0, effectApplyLevel > 0, newGemFirstDroppedIndex, null)
	{
	}
}
