// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB, Facebook.MiniJSON): sign-in is not done here,
// so the SDK is never initialised or logged in; app events and purchases are accepted and sent nowhere.
// MiniJSON's Serialize writes real JSON (through Newtonsoft.Json).
using System.Collections.Generic;

namespace Facebook.Unity
{
	public partial class FB
	{
		protected FB()
		{
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
		}

		public static void LogOut()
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
			return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
		}
	}
}

// The SDK's older entry point by its plain name (FB.LogOut() with no namespace).
public partial class FB : Facebook.Unity.FB
{
}
