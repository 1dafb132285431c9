/*
 * Reduces an essence preview to the likeliest star count and the five likeliest skill types with
 * their values and percentages, leaving 100 minus those five for 'other'.
 */
using GameJSON;
using System.Linq;

public class Runes_Furnace_Essence_Report
{
	public int starNum;

	public int[] typeId;

	public string[] typeValue;

	public float[] typePercent;

	public float otherTypePercent = 100f;

	public Runes_Furnace_Essence_Report(EssencePreview.Data info)
	{
		float bestRareRate = 0f;
		for (int i = 0; i < info.rareRate.Length; i++)
		{
			// An equal rate goes to the higher star count, and an empty rate list leaves starNum
			// at zero.
			if (info.rareRate[i].rate > bestRareRate || (info.rareRate[i].rate == bestRareRate && info.rareRate[i].rare > starNum))
			{
				starNum = info.rareRate[i].rare;
				bestRareRate = info.rareRate[i].rate;
			}
		}
		TypeRate[] sortedTypeRates = info.skillTypeRate.OrderByDescending((TypeRate rate) => rate.rate).ToArray();
		typeId = new int[sortedTypeRates.Length];
		typePercent = new float[sortedTypeRates.Length];
		typeValue = new string[sortedTypeRates.Length];
		// Slots past the fifth stay zero or null.
		for (int j = 0; j < sortedTypeRates.Length && j < 5; j++)
		{
			typeId[j] = sortedTypeRates[j].type;
			typeValue[j] = sortedTypeRates[j].value;
			typePercent[j] = sortedTypeRates[j].rate;
			otherTypePercent -= sortedTypeRates[j].rate;
		}
	}
}
