using UnityEngine;

/// <summary>
/// The rule the count-based float sources of this folder share: with an override table the value
/// is the entry at the count (the last entry past the end); otherwise base + multiplier x count,
/// capped at maxValue.
/// </summary>
static class FloatRateHelper
{
	public static float Rate(int count, float[] overrideRate, float baseValue, float multiplier, float maxValue)
	{
		if (overrideRate != null && overrideRate.Length > 0)
		{
			if (count < 0) count = 0;
			return count >= overrideRate.Length ? overrideRate[overrideRate.Length - 1] : overrideRate[count];
		}
		return Mathf.Min(baseValue + multiplier * count, maxValue);
	}
}
