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
	}
}
