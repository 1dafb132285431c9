using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace Native {
	/// <summary>
	/// Facts about the device the client runs on, sent with every API request.
	/// </summary>
	public partial class SystemInformation {

		/// <summary>Language tag of the device, e.g. "zh-TW".</summary>
		public static string Locale {
			get { return CultureInfo.CurrentUICulture.Name; }
		}

		/// <summary>The platform the game is built for (UNITY_ANDROID).</summary>
		public static string Platform {
			get { return "Android"; }
		}

		/// <summary>The client version.</summary>
		public static string Version {
			get { return VersionConfig.VERSION.ToString("0.00", CultureInfo.InvariantCulture); }
		}

		/// <summary>Whole hours the local time is ahead of UTC.</summary>
		public static int TimeZone {
			get { return (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours; }
		}

		public static string SummaryJSON {
			get {
				return JsonSerializer.Serialize(new System.Collections.Generic.Dictionary<string, object>() {
					{ "locale", Locale },
					{ "platform", Platform },
					{ "platformVersion", RuntimeInformation.OSDescription },
					{ "version", Version },
					{ "timezone", TimeZone },
				});
			}
		}
	}
}
