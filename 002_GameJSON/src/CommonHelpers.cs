using System;
using System.Text.RegularExpressions;

public static partial class Common
{
	public const int SECONDS_PER_HOUR = 3600;

	// How long the card info dialog sways in (its delay is a third of it).
	public const float CARDINFO_DIALOG_SWAY_TIME = 0.6f;

	/// <summary>
	/// The value at t of the way from from to to (t from 0 to 1).
	/// </summary>
	public static float GetNormal(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	/// <summary>
	/// The first index of value in the array, or -1.
	/// </summary>
	public static int GetIndexOf(this int[] array, int value)
	{
		return Array.IndexOf(array, value);
	}

	public static bool ValidateEmailAddress(string address)
	{
		return !string.IsNullOrEmpty(address) && Regex.IsMatch(address, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}

	/// <summary>
	/// The text without emoji: characters outside the basic plane (surrogate pairs), the pictograph and dingbat
	/// blocks, and the variation selectors and joiners that build emoji.
	/// </summary>
	public static string RegexReplaceEmoji(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return Regex.Replace(text, @"[\uD800-\uDBFF][\uDC00-\uDFFF]|[\u2600-\u27BF]|[\uFE0E\uFE0F\u200D]", string.Empty);
	}

	/// <summary>
	/// The text without the HTML brackets &lt; and &gt;, so no tag can be formed (entities such as &amp;nbsp stay).
	/// </summary>
	public static string RegexReplaceHTML(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return Regex.Replace(text, "[<>]", string.Empty);
	}
}
