using System;
using System.Text.Json;

/// <summary>
/// Tells whether a reply is a JSON object or array, so only such replies go through the respond
/// hash check.
/// </summary>
public class JsonChecker
{
	public static bool Check(string text)
	{
		if (string.IsNullOrEmpty(text)) return false;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				return doc.RootElement.ValueKind == JsonValueKind.Object || doc.RootElement.ValueKind == JsonValueKind.Array;
			}
		}
		catch (JsonException)
		{
			return false;
		}
	}
}
