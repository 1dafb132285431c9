// Stands in for the Facebook SDK for Unity: app-event analytics (FB.LogAppEvent / LogPurchase) are accepted and
// sent nowhere; Facebook.MiniJSON.Json is the SDK's copy of MiniJSON and serializes for real.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public static partial class FB
	{
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
		}
	}
}

namespace Facebook.MiniJSON
{
	public static partial class Json
	{
		public static string Serialize(object obj)
		{
			return global::MiniJSON.Json.Serialize(obj);
		}
	}
}
