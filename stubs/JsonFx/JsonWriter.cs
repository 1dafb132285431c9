// Stands in for JsonFx.Json.JsonWriter (the JsonFx JSON library, v1 API): writes an object graph as
// JSON text. Dictionaries become objects (keys as strings), other enumerables arrays, enums their
// names, DateTime an ISO 8601 string, numbers invariant; other objects write their public read/write
// properties, then their public fields.
// The text is written by Newtonsoft.Json, through JsonReader's contract resolver and converters.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public partial class JsonWriter
	{
		public static string Serialize(object value)
		{
			StringWriter output = new StringWriter(CultureInfo.InvariantCulture);
			JsonReader.Serializer.Serialize(output, value);
			return output.ToString();
		}
	}

	internal partial class JsonFxContractResolver
	{
		private partial class ScalarConverter
		{
			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				if (value is float || value is double)
					writer.WriteRawValue(((IFormattable)value).ToString("r", CultureInfo.InvariantCulture));
				else if (value is decimal)
					writer.WriteRawValue(((decimal)value).ToString(CultureInfo.InvariantCulture));
				else if (value is Enum)
					writer.WriteValue(value.ToString());
				else if (value is DateTime)
					writer.WriteValue(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fffK", CultureInfo.InvariantCulture));
				else
					writer.WriteValue(value);
			}
		}
	}
}
