using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace Native {
	/// <summary>
	/// Device facts read by the effects (low-end devices skip the heavy ones), the patcher (disk
	/// space) and the contact/debug pages (summary).
	/// </summary>
	public partial class SystemInformation {

		/// <summary>
		/// Below this many processors the device counts as low-end.
		/// </summary>
		public const int LOW_END_PROCESSOR_COUNT = 2;

		public static bool IsLowEndDevice {
			get { return Environment.ProcessorCount < LOW_END_PROCESSOR_COUNT; }
		}

		/// <summary>The operating system's version text.</summary>
		public static string PlatformVersion {
			get { return Environment.OSVersion.Version.ToString(); }
		}

		/// <summary>No simulator here: the program runs on the machine itself.</summary>
		public static bool isSimulator {
			get { return false; }
		}

		public static string DeviceModel {
			get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; }
		}

		/// <summary>The language part of the locale, e.g. "zh" for "zh-TW".</summary>
		public static string ShortLocale {
			get {
				string locale = Locale;
				int dash = locale.IndexOfAny(new char[] { '-', '_' });
				return dash > 0 ? locale.Substring(0, dash) : locale;
			}
		}

		/// <summary>One line per fact, for the contact mail and the debug console.</summary>
		public static string Summary {
			get {
				return "Platform: " + Platform + " " + PlatformVersion + "\n"
					+ "Device: " + DeviceModel + "\n"
					+ "Locale: " + Locale + "\n"
					+ "Version: " + Version + "\n"
					+ "TimeZone: " + TimeZone.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>Free space, in MB, on the drive that holds the game's data folder.</summary>
		public static long AvailableDiskSpace {
			get {
				try {
					string path = UnityEngine.Application.persistentDataPath;
					if (string.IsNullOrEmpty(path)) {
						path = Directory.GetCurrentDirectory();
					}
					DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
					return drive.AvailableFreeSpace / (1024 * 1024);
				} catch (Exception) {
					return 0;
				}
			}
		}

		/// <summary>
		/// Asks the device to open its Wi-Fi settings; there are none to open here, so it only
		/// counts the requests.
		/// </summary>
		public static int wifiPageRequests { get; private set; }

		public static void RedirectToWifiPage() {
			wifiPageRequests++;
		}
	}
}
