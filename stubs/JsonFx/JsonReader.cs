// Stands in for JsonFx.Json.JsonReader (the JsonFx JSON library, v1 API): reads JSON text into the
// program's types. Objects fill public instance fields and read/write properties of the same name
// (case-sensitive); keys with no such member are skipped. Values are coerced to the member's type
// (numbers, bools, strings, enums by name or number, arrays, List<T>, Dictionary<string, T>); an
// untyped object becomes Dictionary<string, object>. Empty input gives null; text after the first
// value is not read. Malformed JSON throws JsonDeserializationException.
// The text is parsed by Newtonsoft.Json; the rules above are its contract resolver and converters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public partial class JsonReader
	{
		internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = new JsonFxContractResolver(),
			DateParseHandling = DateParseHandling.None,
			MaxDepth = null
		});

		public static T Deserialize<T>(string value)
		{
			object result = Deserialize(value, typeof(T));
			return result == null ? default(T) : (T)result;
		}

		public static object Deserialize(string value, Type type)
		{
			if (string.IsNullOrWhiteSpace(value))
				return null;
			using (JsonTextReader reader = new JsonTextReader(new StringReader(value)))
			{
				try
				{
					return Serializer.Deserialize(reader, type ?? typeof(object));
				}
				catch (JsonException e)
				{
					int lineStart = 0;
					for (int line = 1; line < reader.LineNumber; line++)
						lineStart = value.IndexOf('\n', lineStart) + 1;
					throw new JsonDeserializationException(e.Message, e, lineStart + reader.LinePosition);
				}
			}
		}
	}

	/// <summary>The JSON text could not be read into the requested type.</summary>
	public partial class JsonDeserializationException : InvalidOperationException
	{
		public readonly int Index;

		public JsonDeserializationException(string message, Exception inner, int index)
			: base(index >= 0 ? message + " (at " + index + ")" : message, inner)
		{
			Index = index;
		}
	}

	/// <summary>The JsonFx value rules, as converters on Newtonsoft's contracts.</summary>
	internal partial class JsonFxContractResolver : DefaultContractResolver
	{
		protected override JsonContract CreateContract(Type type)
		{
			if (type == typeof(byte[]))
				return CreateArrayContract(type); // an array of numbers, not base64
			JsonContract contract = base.CreateContract(type);
			Type underlying = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(object))
				contract.Converter = new UntypedConverter();
			else if (underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(string) || underlying == typeof(decimal) || underlying == typeof(DateTime))
				contract.Converter = new ScalarConverter();
			else if (contract is JsonObjectContract)
				contract.Converter = new MemberConverter(underlying);
			return contract;
		}

		/// <summary>A JSON null for a value type gives its default, as setting null by reflection does.</summary>
		private static object Empty(Type type)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		/// <summary>Integers as int where they fit, else long (past long, double); floats as double.</summary>
		private static object Plain(object value)
		{
			if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue) return (int)(long)value;
			if (value is BigInteger) return double.Parse(value.ToString(), CultureInfo.InvariantCulture);
			return value;
		}

		/// <summary>Objects: public read/write properties, then public fields, written in that order; read
		/// by exact name (where a derived class hides a name, its member, as C# reads it), other keys skipped. Members with no
		/// key keep their declared values.</summary>
		private partial class MemberConverter : JsonConverter
		{
			private readonly Type type;
			private readonly List<MemberInfo> members = new List<MemberInfo>();
			private readonly Dictionary<string, MemberInfo> writable = new Dictionary<string, MemberInfo>();

			public MemberConverter(Type type)
			{
				this.type = type;
				foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0) members.Add(property);
				}
				members.AddRange(type.GetFields(BindingFlags.Public | BindingFlags.Instance));
				foreach (MemberInfo member in members)
				{
					MemberInfo hiding;
					if (writable.TryGetValue(member.Name, out hiding) && hiding.DeclaringType.IsSubclassOf(member.DeclaringType)) continue;   // hidden by a derived class's member
					if (!(member is FieldInfo) || !((FieldInfo)member).IsInitOnly) writable[member.Name] = member;
				}
			}

			public override bool CanConvert(Type objectType) { return objectType == type; }

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null)
					return Empty(objectType);
				if (reader.TokenType != JsonToken.StartObject)
					throw new JsonSerializationException("Cannot coerce a JSON " + reader.TokenType + " to " + objectType.FullName);
				object result = Activator.CreateInstance(type, true);
				while (true)
				{
					if (!reader.Read())
						throw new JsonSerializationException("Unterminated JSON object");
					if (reader.TokenType == JsonToken.EndObject)
						return result;
					MemberInfo member;
					writable.TryGetValue((string)reader.Value, out member);
					reader.Read();
					FieldInfo field = member as FieldInfo;
					PropertyInfo property = member as PropertyInfo;
					if (field != null) field.SetValue(result, serializer.Deserialize(reader, field.FieldType));
					else if (property != null) property.SetValue(result, serializer.Deserialize(reader, property.PropertyType), null);
					else reader.Skip();
				}
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteStartObject();
				foreach (MemberInfo member in members)
				{
					writer.WritePropertyName(member.Name);
					serializer.Serialize(writer, member is FieldInfo ? ((FieldInfo)member).GetValue(value) : ((PropertyInfo)member).GetValue(value, null));
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>An untyped value: an object becomes Dictionary&lt;string, object&gt;, an array one of its
		/// items' common type (else object[]), a number int, long or double.</summary>
		private partial class UntypedConverter : JsonConverter
		{
			public override bool CanWrite { get { return false; } }

			public override bool CanConvert(Type objectType) { return objectType == typeof(object); }

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.StartObject)
					return serializer.Deserialize<Dictionary<string, object>>(reader);
				if (reader.TokenType != JsonToken.StartArray)
					return Plain(reader.Value);
				List<object> items = serializer.Deserialize<List<object>>(reader);
				Type common = null;
				foreach (object item in items)
				{
					Type t = item == null ? null : item.GetType();
					if (common == null) common = t;
					else if (t != common) { common = typeof(object); break; }
				}
				Array array = Array.CreateInstance(common ?? typeof(object), items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				return array;
			}
		}

		/// <summary>Numbers, bools, strings, enums (by name or number) and dates, coerced to the type
		/// asked for; written by JsonWriter's rules.</summary>
		private partial class ScalarConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return true; }

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					throw new JsonSerializationException("Cannot coerce a JSON " + reader.TokenType + " to " + objectType.FullName);
				object value = Plain(reader.Value);
				if (value == null) return Empty(objectType);
				if (objectType.IsInstanceOfType(value)) return value;
				Type underlying = Nullable.GetUnderlyingType(objectType) ?? objectType;
				try
				{
					if (underlying.IsEnum)
					{
						if (value is string) return Enum.Parse(underlying, (string)value, true);
						return Enum.ToObject(underlying, Convert.ChangeType(value, Enum.GetUnderlyingType(underlying), CultureInfo.InvariantCulture));
					}
					return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
				}
				catch (Exception e)
				{
					throw new JsonDeserializationException("Cannot coerce " + value.GetType().Name + " '" + value + "' to " + objectType.FullName, e, -1);
				}
			}
		}
	}
}
