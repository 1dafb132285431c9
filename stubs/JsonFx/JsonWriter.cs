// Stands in for JsonFx.Json.JsonWriter (the JsonFx JSON library, v1 API): writes an object graph as
// JSON text. Dictionaries become objects (keys as strings), other enumerables arrays, enums their
// names, DateTime an ISO 8601 string, numbers invariant; other objects write their public read/write
// properties, then their public fields.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace JsonFx.Json
{
	public partial class JsonWriter
	{
		private readonly StringBuilder output = new StringBuilder();

		public static string Serialize(object value)
		{
			JsonWriter writer = new JsonWriter();
			writer.Write(value);
			return writer.output.ToString();
		}

		private void Write(object value)
		{
			if (value == null) { output.Append("null"); return; }
			if (value is string || value is char || value is Guid || value is Uri) { WriteString(value.ToString()); return; }
			if (value is bool) { output.Append((bool)value ? "true" : "false"); return; }
			if (value is Enum) { WriteString(value.ToString()); return; }
			if (value is DateTime) { WriteString(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fffK", CultureInfo.InvariantCulture)); return; }
			if (value is float) { output.Append(((float)value).ToString("r", CultureInfo.InvariantCulture)); return; }
			if (value is double) { output.Append(((double)value).ToString("r", CultureInfo.InvariantCulture)); return; }
			if (value is IConvertible && value.GetType().IsPrimitive || value is decimal) { output.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				output.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in dictionary)
				{
					if (!first) output.Append(',');
					first = false;
					WriteString(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					output.Append(':');
					Write(entry.Value);
				}
				output.Append('}');
				return;
			}
			IEnumerable enumerable = value as IEnumerable;
			if (enumerable != null)
			{
				output.Append('[');
				bool first = true;
				foreach (object item in enumerable)
				{
					if (!first) output.Append(',');
					first = false;
					Write(item);
				}
				output.Append(']');
				return;
			}
			output.Append('{');
			bool firstMember = true;
			Type type = value.GetType();
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0) continue;
				WriteMember(ref firstMember, property.Name, property.GetValue(value, null));
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				WriteMember(ref firstMember, field.Name, field.GetValue(value));
			}
			output.Append('}');
		}

		private void WriteMember(ref bool first, string name, object value)
		{
			if (!first) output.Append(',');
			first = false;
			WriteString(name);
			output.Append(':');
			Write(value);
		}

		private void WriteString(string value)
		{
			output.Append('"');
			foreach (char c in value)
			{
				switch (c)
				{
					case '"': output.Append("\\\""); break;
					case '\\': output.Append("\\\\"); break;
					case '\b': output.Append("\\b"); break;
					case '\f': output.Append("\\f"); break;
					case '\n': output.Append("\\n"); break;
					case '\r': output.Append("\\r"); break;
					case '\t': output.Append("\\t"); break;
					default:
						if (c < ' ') output.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						else output.Append(c);
						break;
				}
			}
			output.Append('"');
		}
	}
}
