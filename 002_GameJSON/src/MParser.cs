using System;
using System.Globalization;

/// <summary>
/// Parses the comma/semicolon separated text fields of server data. A value that is missing or
/// does not parse gives the default instead of throwing; the array items are read by index, an
/// index past the end also giving the default.
/// </summary>
public class MParser
{
	public static int ParseToInt(ref string text, int defaultValue = 0)
	{
		int value;
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static float ParseToFloat(ref string text, float defaultValue = 0f)
	{
		float value;
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	/// <summary>
	/// "1"/"true" read as true, "0"/"false" as false (case ignored).
	/// </summary>
	public static bool ParseToBool(ref string text, bool defaultValue = false)
	{
		if (text == null) return defaultValue;
		string t = text.Trim();
		if (t == "1" || t.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
		if (t == "0" || t.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
		return defaultValue;
	}

	public static string[] ParseToStringArray(ref string text, char separator = ',')
	{
		if (text == null) return new string[0];
		return text.Split(separator);
	}

	/// <summary>
	/// Items that do not parse are read as 0; an empty text gives an empty array.
	/// </summary>
	public static int[] ParseToIntArray(ref string text, char separator)
	{
		if (string.IsNullOrEmpty(text)) return new int[0];
		string[] items = text.Split(separator);
		int[] values = new int[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			values[i] = ParseToInt(ref items[i]);
		}
		return values;
	}

	public static int ArrayItemParseToInt(ref string[] items, int index, int defaultValue = 0)
	{
		if (items == null || index < 0 || index >= items.Length) return defaultValue;
		return ParseToInt(ref items[index], defaultValue);
	}

	public static bool ArrayItemParseToBool(ref string[] items, int index, bool defaultValue = false)
	{
		if (items == null || index < 0 || index >= items.Length) return defaultValue;
		return ParseToBool(ref items[index], defaultValue);
	}

	public static string ArrayItemParseToString(ref string[] items, int index, string defaultValue = "")
	{
		if (items == null || index < 0 || index >= items.Length || items[index] == null) return defaultValue;
		return items[index];
	}

	public static int[] ArrayItemParseToIntArray(ref string[] items, int index, char separator, int[] defaultValue = null)
	{
		if (items == null || index < 0 || index >= items.Length || string.IsNullOrEmpty(items[index])) return defaultValue ?? new int[0];
		return ParseToIntArray(ref items[index], separator);
	}

	public static string[] ArrayItemParseToStringArray(ref string[] items, int index, char separator)
	{
		if (items == null || index < 0 || index >= items.Length || items[index] == null) return new string[0];
		return items[index].Split(separator);
	}
}
