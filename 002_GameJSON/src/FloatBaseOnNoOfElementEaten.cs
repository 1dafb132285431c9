/// <summary>
/// rates[number of different elements erased this round] (any element; the last entry past the
/// end). It is FloatBaseOnNumElementTypeEaten over all six elements. The third flag keeps heart
/// out of the count.
/// </summary>
public class FloatBaseOnNoOfElementEaten : FloatBaseOnNumElementTypeEaten
{
	public FloatBaseOnNoOfElementEaten(float[] rates, bool isCountFirstDetect = true, bool isCountDropCombo = true, bool excludeHeart = false)
		: base(excludeHeart ? new int[] { 1, 2, 3, 4, 5 } : new int[] { 1, 2, 3, 4, 5, 6 }, isCountFirstDetect, isCountDropCombo, rates)
	{
	}
}
