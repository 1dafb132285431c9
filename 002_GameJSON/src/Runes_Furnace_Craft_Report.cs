/*
 * Reduces a craft preview to its likeliest rarity and three likeliest fever types, treating rates
 * as parts of 100 so the remainder fills the 'other' fields.
 */
using GameJSON;
using System.Linq;

public class Runes_Furnace_Craft_Report
{
	public int highestRare;

	public float highestRarePercent;

	public float otherRarePercent = 100f;

	public int[] typeId;

	public float[] typePercent;

	public float otherTypePercent = 100f;

	public Runes_Furnace_Craft_Report(CraftPreview.Data info)
	{
		for (int i = 0; i < info.rareRate.Length; i++)
		{
			// Ties go to the higher rarity: rates 40, 40, 20 for rarities 1, 2, 3 give rarity 2,
			// 40, and 60 other.
			if (info.rareRate[i].rate > highestRarePercent || (info.rareRate[i].rate == highestRarePercent && info.rareRate[i].rare > highestRare))
			{
				highestRare = info.rareRate[i].rare;
				highestRarePercent = info.rareRate[i].rate;
			}
		}
		otherRarePercent -= highestRarePercent;
		TypeRate[] sortedTypeRates = info.feverTypeRate.OrderByDescending((TypeRate rate) => rate.rate).ToArray();
		typeId = new int[sortedTypeRates.Length];
		typePercent = new float[sortedTypeRates.Length];
		// Slots past the third stay zero.
		for (int j = 0; j < sortedTypeRates.Length && j < 3; j++)
		{
			typeId[j] = sortedTypeRates[j].type;
			typePercent[j] = sortedTypeRates[j].rate;
			otherTypePercent -= sortedTypeRates[j].rate;
		}
	}
}
