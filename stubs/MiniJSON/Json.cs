// Stands in for MiniJSON (the small JSON serializer shipped with Unity samples): Serialize writes dictionaries,
// lists, strings, numbers, booleans and null as JSON text; any other object is written as its string.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	public static partial class Json
	{
		public static string Serialize(object obj)
		{
			StringBuilder builder = new StringBuilder();
			SerializeValue(obj, builder);
			return builder.ToString();
		}

		internal static void SerializeValue(object value, StringBuilder builder)
		{
			if (value == null) builder.Append("null");
			else if (value is string) SerializeString((string)value, builder);
			else if (value is bool) builder.Append((bool)value ? "true" : "false");
			else if (value is IDictionary) SerializeObject((IDictionary)value, builder);
			else if (value is IList) SerializeArray((IList)value, builder);
			else if (value is char) SerializeString(new string((char)value, 1), builder);
			else if (value is float) builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is double || value is decimal) builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort || value is ulong)
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			else SerializeString(value.ToString(), builder);
		}

		static void SerializeObject(IDictionary obj, StringBuilder builder)
		{
			bool first = true;
			builder.Append('{');
			foreach (object e in obj.Keys)
			{
				if (!first) builder.Append(',');
				SerializeString(e.ToString(), builder);
				builder.Append(':');
				SerializeValue(obj[e], builder);
				first = false;
			}
			builder.Append('}');
		}

		static void SerializeArray(IList array, StringBuilder builder)
		{
			builder.Append('[');
			bool first = true;
			foreach (object obj in array)
			{
				if (!first) builder.Append(',');
				SerializeValue(obj, builder);
				first = false;
			}
			builder.Append(']');
		}

		static void SerializeString(string str, StringBuilder builder)
		{
			builder.Append('\"');
			foreach (char c in str)
			{
				switch (c)
				{
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					int codepoint = Convert.ToInt32(c);
					if (codepoint >= 32 && codepoint <= 126) builder.Append(c);
					else builder.Append("\\u" + codepoint.ToString("x4"));
					break;
				}
			}
			builder.Append('\"');
		}
	}
}
