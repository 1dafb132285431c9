using UnityEngine;

/// <summary>
/// Lets a uv set be kept in a DataItemArray (V11_MiniGame keeps one per puzzle piece): stored, it is
/// held by a V2ArrayItem; cast back, it is the same uv set (the Vector2[] is shared, so writes
/// through the cast value land in the stored one).
/// </summary>
public partial struct V2Array
{
	public static implicit operator DataItem(V2Array value)
	{
		return new V2ArrayItem(value);
	}

	public static explicit operator V2Array(DataItem item)
	{
		return ((V2ArrayItem)item).value;
	}
}

/// <summary>A V2Array kept as a DataItem.</summary>
public class V2ArrayItem : DataItem
{
	public V2Array value;

	public V2ArrayItem(V2Array value)
	{
		this.value = value;
	}
}
