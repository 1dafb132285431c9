using System;
using System.Globalization;

/// <summary>
/// Reads values out of the delimiter-separated strings that server data and saved state use.
/// A missing index, an empty item or an unreadable number gives the default instead of throwing;
/// a bool item is true for "1" or "true".
/// </summary>
public class MParser
{
	public static int ParseToInt(ref string value)
	{
		int result;
		return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
	}

	public static float ParseToFloat(ref string value)
	{
		float result;
		return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
	}

	public static bool ParseToBool(ref string value)
	{
		if (string.IsNullOrEmpty(value)) {
			return false;
		}
		string trimmed = value.Trim();
		return trimmed == "1" || string.Equals(trimmed, "true", StringComparison.OrdinalIgnoreCase);
	}

	public static string[] ParseToStringArray(ref string value, char separator)
	{
		if (string.IsNullOrEmpty(value)) {
			return new string[0];
		}
		return value.Split(separator);
	}

	public static int[] ParseToIntArray(ref string value, char separator)
	{
		string[] items = ParseToStringArray(ref value, separator);
		int[] result = new int[items.Length];
		for (int i = 0; i < items.Length; i++) {
			result[i] = ParseToInt(ref items[i]);
		}
		return result;
	}

	public static string ArrayItemParseToString(ref string[] array, int index, string defaultValue = "")
	{
		if (array == null || index < 0 || index >= array.Length || array[index] == null) {
			return defaultValue;
		}
		return array[index];
	}

	public static int ArrayItemParseToInt(ref string[] array, int index, int defaultValue = 0)
	{
		int result;
		string item = ArrayItemParseToString(ref array, index, null);
		return int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public static bool ArrayItemParseToBool(ref string[] array, int index, bool defaultValue = false)
	{
		string item = ArrayItemParseToString(ref array, index, null);
		if (string.IsNullOrEmpty(item)) {
			return defaultValue;
		}
		return ParseToBool(ref item);
	}

	public static int[] ArrayItemParseToIntArray(ref string[] array, int index, char separator, int[] defaultValue = null)
	{
		string item = ArrayItemParseToString(ref array, index, null);
		if (string.IsNullOrEmpty(item)) {
			return defaultValue;
		}
		return ParseToIntArray(ref item, separator);
	}

	public static string[] ArrayItemParseToStringArray(ref string[] array, int index, char separator)
	{
		string item = ArrayItemParseToString(ref array, index, null);
		return ParseToStringArray(ref item, separator);
	}
}
