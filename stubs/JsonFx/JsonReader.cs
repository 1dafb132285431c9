// Stands in for JsonFx.Json.JsonReader (the JsonFx JSON library, v1 API): reads JSON text into the
// program's types. Objects fill public instance fields and read/write properties of the same name
// (case-sensitive); keys with no such member are skipped. Values are coerced to the member's type
// (numbers, bools, strings, enums by name or number, arrays, List<T>, Dictionary<string, T>); an
// untyped object becomes Dictionary<string, object>. Empty input gives null; text after the first
// value is not read. Malformed JSON throws JsonDeserializationException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace JsonFx.Json
{
	public partial class JsonReader
	{
		private readonly string source;
		private int index;

		private JsonReader(string input)
		{
			source = input ?? string.Empty;
		}

		public static T Deserialize<T>(string value)
		{
			object result = Deserialize(value, typeof(T));
			return result == null ? default(T) : (T)result;
		}

		public static object Deserialize(string value, Type type)
		{
			return new JsonReader(value).Read(type);
		}

		private object Read(Type expected)
		{
			if (expected == typeof(object)) expected = null;
			SkipWhitespace();
			if (index >= source.Length)
				return null;
			char c = source[index];
			switch (c)
			{
				case '{': return ReadObject(expected);
				case '[': return ReadArray(expected);
				case '"':
				case '\'': return Coerce(expected, ReadString());
			}
			if (c == '-' || (c >= '0' && c <= '9'))
				return ReadNumber(expected);
			if (Match("true")) return Coerce(expected, true);
			if (Match("false")) return Coerce(expected, false);
			if (Match("null")) return null;
			throw Error("Illegal JSON sequence");
		}

		private object ReadObject(Type expected)
		{
			index++; // '{'
			IDictionary dictionary = null;
			Type valueType = null;
			object result;
			Dictionary<string, MemberInfo> members = null;
			if (expected == null || expected == typeof(object) || typeof(IDictionary).IsAssignableFrom(expected))
			{
				if (expected != null && expected.IsGenericType && expected.GetGenericArguments().Length == 2)
				{
					dictionary = (IDictionary)Activator.CreateInstance(expected);
					valueType = expected.GetGenericArguments()[1];
				}
				else
				{
					dictionary = new Dictionary<string, object>();
				}
				result = dictionary;
			}
			else
			{
				if (expected.IsPrimitive || expected.IsEnum || expected.IsArray || expected == typeof(string) || expected == typeof(decimal))
					throw Error("Cannot coerce a JSON object to " + expected.FullName);
				result = Activator.CreateInstance(expected, true);
				members = MemberMap(expected);
			}
			SkipWhitespace();
			if (Peek() == '}') { index++; return result; }
			while (true)
			{
				SkipWhitespace();
				if (index >= source.Length) throw Error("Unterminated JSON object");
				string key;
				if (Peek() == '"' || Peek() == '\'') key = ReadString();
				else key = ReadUnquotedName();
				SkipWhitespace();
				if (Peek() != ':') throw Error("Illegal JSON object: missing ':'");
				index++;
				if (dictionary != null)
				{
					dictionary[key] = Read(valueType);
				}
				else
				{
					MemberInfo member;
					members.TryGetValue(key, out member);
					FieldInfo field = member as FieldInfo;
					PropertyInfo property = member as PropertyInfo;
					Type memberType = field != null ? field.FieldType : property != null ? property.PropertyType : null;
					object value = Read(memberType);
					if (field != null) field.SetValue(result, value);
					else if (property != null) property.SetValue(result, value, null);
				}
				SkipWhitespace();
				char c = Peek();
				index++;
				if (c == ',') continue;
				if (c == '}') return result;
				throw Error("Unterminated JSON object");
			}
		}

		private object ReadArray(Type expected)
		{
			index++; // '['
			Type elementType = null;
			if (expected != null && expected.IsArray) elementType = expected.GetElementType();
			else if (expected != null && expected.IsGenericType) elementType = expected.GetGenericArguments()[0];
			List<object> items = new List<object>();
			SkipWhitespace();
			if (Peek() == ']') index++;
			else
			{
				while (true)
				{
					items.Add(Read(elementType));
					SkipWhitespace();
					if (index >= source.Length) throw Error("Unterminated JSON array");
					char c = source[index++];
					if (c == ',') continue;
					if (c == ']') break;
					throw Error("Illegal JSON array: missing ','");
				}
			}
			if (expected != null && !expected.IsArray && typeof(IList).IsAssignableFrom(expected))
			{
				IList list = (IList)Activator.CreateInstance(expected);
				foreach (object item in items) list.Add(item);
				return list;
			}
			if (elementType == null)
			{
				// untyped: an array of the items' common type, else object[]
				Type common = null;
				foreach (object item in items)
				{
					Type t = item == null ? null : item.GetType();
					if (common == null) common = t;
					else if (t != common) { common = typeof(object); break; }
				}
				elementType = common ?? typeof(object);
			}
			Array array = Array.CreateInstance(elementType, items.Count);
			for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
			if (expected != null && !expected.IsAssignableFrom(array.GetType()))
				throw Error("Cannot coerce a JSON array to " + expected.FullName);
			return array;
		}

		private object ReadNumber(Type expected)
		{
			int start = index;
			bool floating = false;
			if (source[index] == '-') index++;
			while (index < source.Length)
			{
				char c = source[index];
				if (c >= '0' && c <= '9') index++;
				else if (c == '.' || c == 'e' || c == 'E' || ((c == '+' || c == '-') && (source[index - 1] == 'e' || source[index - 1] == 'E'))) { floating = true; index++; }
				else break;
			}
			string text = source.Substring(start, index - start);
			try
			{
				if (!floating && text.Length < 19)
				{
					decimal number = decimal.Parse(text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
					if (expected != null) return Coerce(expected, number);
					if (number >= int.MinValue && number <= int.MaxValue) return (int)number;
					if (number >= long.MinValue && number <= long.MaxValue) return (long)number;
					return number;
				}
				if (expected == typeof(decimal)) return decimal.Parse(text, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
				double real = double.Parse(text, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
				return expected != null ? Coerce(expected, real) : real;
			}
			catch (FormatException)
			{
				throw Error("Illegal JSON number");
			}
		}

		private string ReadString()
		{
			char quote = source[index++];
			StringBuilder builder = new StringBuilder();
			while (true)
			{
				if (index >= source.Length) throw Error("Unterminated JSON string");
				char c = source[index++];
				if (c == quote) return builder.ToString();
				if (c != '\\') { builder.Append(c); continue; }
				if (index >= source.Length) throw Error("Unterminated JSON string");
				c = source[index++];
				switch (c)
				{
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						int code;
						if (index + 4 > source.Length || !int.TryParse(source.Substring(index, 4), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out code))
							throw Error("Illegal JSON string escape");
						builder.Append((char)code);
						index += 4;
						break;
					default: builder.Append(c); break;
				}
			}
		}

		private string ReadUnquotedName()
		{
			int start = index;
			while (index < source.Length && (char.IsLetterOrDigit(source[index]) || source[index] == '_' || source[index] == '$')) index++;
			if (index == start) throw Error("Illegal JSON object: expected a member name");
			return source.Substring(start, index - start);
		}

		private static object Coerce(Type target, object value)
		{
			if (target == null || value == null || target.IsInstanceOfType(value)) return value;
			Type underlying = Nullable.GetUnderlyingType(target) ?? target;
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
				throw new JsonDeserializationException("Cannot coerce " + value.GetType().Name + " '" + value + "' to " + target.FullName, e, -1);
			}
		}

		private static Dictionary<string, MemberInfo> MemberMap(Type type)
		{
			Dictionary<string, MemberInfo> map = new Dictionary<string, MemberInfo>();
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0) map[property.Name] = property;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!field.IsInitOnly) map[field.Name] = field;
			}
			return map;
		}

		private bool Match(string literal)
		{
			if (string.CompareOrdinal(source, index, literal, 0, literal.Length) != 0) return false;
			index += literal.Length;
			return true;
		}

		private char Peek()
		{
			return index < source.Length ? source[index] : '\0';
		}

		private void SkipWhitespace()
		{
			while (index < source.Length && char.IsWhiteSpace(source[index])) index++;
		}

		private JsonDeserializationException Error(string message)
		{
			return new JsonDeserializationException(message, null, index);
		}
	}

	/// <summary>The JSON text could not be read into the requested type.</summary>
	public class JsonDeserializationException : InvalidOperationException
	{
		public readonly int Index;

		public JsonDeserializationException(string message, Exception inner, int index)
			: base(index >= 0 ? message + " (at " + index + ")" : message, inner)
		{
			Index = index;
		}
	}
}
