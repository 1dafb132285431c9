using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Debug printing of collections: T gives the elements as "[a, b, c]" (at most
/// maxElementsNeedPrint of them, then "..."), L writes that text to the log.
/// </summary>
public static class P
{
	public const int DefaultMaxElements = 100;

	public static string T(object value, int maxElementsNeedPrint = DefaultMaxElements)
	{
		if (value == null)
		{
			return "null";
		}
		IEnumerable list = value as IEnumerable;
		if (list == null || value is string)
		{
			return value.ToString();
		}
		StringBuilder sb = new StringBuilder("[");
		int count = 0;
		foreach (object item in list)
		{
			if (count >= maxElementsNeedPrint)
			{
				sb.Append(", ...");
				break;
			}
			if (count > 0)
			{
				sb.Append(", ");
			}
			sb.Append(T(item, maxElementsNeedPrint));
			count++;
		}
		sb.Append("]");
		return sb.ToString();
	}

	public static void L(object value, int maxElementsNeedPrint = DefaultMaxElements)
	{
		Debug.Log(T(value, maxElementsNeedPrint));
	}
}
