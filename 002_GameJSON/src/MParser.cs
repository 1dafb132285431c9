/// <summary>
/// Reads values out of split text fields. A field that is absent or can't be parsed gives the
/// default passed in.
/// </summary>
public class MParser
{
	public static int ArrayItemParseToInt(ref string[] array, int index, int defaultValue)
	{
		if (array == null || index < 0 || index >= array.Length) {
			return defaultValue;
		}
		int value;
		if (int.TryParse(array[index], out value)) {
			return value;
		}
		return defaultValue;
	}
}
