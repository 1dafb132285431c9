// Stands in for MiniJSON (the small JSON reader/writer script, namespace MiniJSON): Serialize writes any value
// as JSON (objects by their public fields, through Newtonsoft.Json); Deserialize gives what MiniJSON gives:
// Dictionary<string, object> for objects, List<object> for arrays, string, long, double, bool or null.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static partial class Json
	{
		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				return ToPlain(JToken.Parse(json));
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
			case JTokenType.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)token).Properties())
					dict[p.Name] = ToPlain(p.Value);
				return dict;
			case JTokenType.Array:
				List<object> list = new List<object>();
				foreach (JToken t in (JArray)token)
					list.Add(ToPlain(t));
				return list;
			case JTokenType.Integer:
				return token.Value<long>();
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Boolean:
				return token.Value<bool>();
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return token.ToString();
			}
		}
	}
}
