using GameJSON;
using System.Linq;

public class Runes_Furnace_Essence_Report
{
	public int starNum;

	public int[] typeId;

	public string[] typeValue;

	public float[] typePercent;

	public float otherTypePercent = 100f;

	/// <summary>
	/// Top five types by rate; the rest becomes the "other" share.
	/// </summary>
	public Runes_Furnace_Essence_Report(EssencePreview.Data info)
	{
		float num = 0f;
		for (int i = 0; i < info.rareRate.Length; i++)
		{
			// Ties pick the higher rarity; with all rates zero, starNum stays 0.
			if (info.rareRate[i].rate > num || (info.rareRate[i].rate == num && info.rareRate[i].rare > starNum))
			{
				starNum = info.rareRate[i].rare;
				num = info.rareRate[i].rate;
			}
		}
		TypeRate[] array = new TypeRate[info.skillTypeRate.Length];
		array = info.skillTypeRate.OrderByDescending((TypeRate rate) => rate.rate).ToArray();
		typeId = new int[array.Length];
		typePercent = new float[array.Length];
		typeValue = new string[array.Length];
		// Slots past five keep default 0 or null values.
		for (int j = 0; j < array.Length && j < 5; j++)
		{
			typeId[j] = array[j].type;
			typeValue[j] = array[j].value;
			typePercent[j] = array[j].rate;
			otherTypePercent -= array[j].rate;
		}
	}
}
