using System;
using System.Runtime.InteropServices;

/// <summary>
/// The application's build settings (Config) and the boot log switch.
/// </summary>
public static partial class Core
{
	/// <summary>
	/// Whether the boot log is shown: config requests show it, every other request hides it.
	/// </summary>
	public static bool bootLogVisible = false;

	public static void ShowBootLog()
	{
		bootLogVisible = true;
	}

	public static void HideBootLog()
	{
		bootLogVisible = false;
	}

	/// <summary>
	/// Filled in place by the native library (Game.function_5590); its layout is the native side's.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ConfigInternal
	{
	}

	public static partial class Config
	{
		/// <summary>
		/// Environment variable that names the game server; both base URLs are built from it.
		/// </summary>
		public const string SERVER_URL_VARIABLE = "GAME_SERVER_URL";

		static string ServerURL
		{
			get
			{
				string url = Environment.GetEnvironmentVariable(SERVER_URL_VARIABLE);
				if (string.IsNullOrEmpty(url)) return string.Empty;
				return url.TrimEnd('/');
			}
		}

		/// <summary>
		/// Base of the game API ("&lt;server&gt;/api/"); data downloads use "/tosapi/" in its place.
		/// </summary>
		public static string API_Base_URL { get { return ServerURL + "/api/"; } }

		/// <summary>
		/// Base of the "config/..." requests, made before login.
		/// </summary>
		public static string API_Config_Base_URL { get { return ServerURL + "/"; } }

		public static int HASH_VERSION = 0;
		public static int TUTORIAL_VERSION = 0;

		public static bool enableRestoreGamePlay = true;
		public static bool enableRestoreReport = false;
		public static bool isForceTurnRemote = false;

		public static int MAX_MONSTER_UPGRADE_SACRIFIES = 5;

		/// <summary>
		/// Server-side switches over the player's animation settings (Game.Config).
		/// </summary>
		public static bool showUpgradeAnimation = true;
		public static bool showEvoAnimation = true;

		/// <summary>
		/// Social sharing, off until the server's settings turn it on (Game.SetConfig).
		/// </summary>
		public static bool enableOpenGraph = false;
		public static bool enableFeedPublishing = false;

		/// <summary>
		/// Sign-in keys of the social plugins; none is held here, so those sign-ins stay off.
		/// </summary>
		public static string TW_ConsumerKey = string.Empty;
		public static string TW_ConsumerSecret = string.Empty;
		public static string WB_AppId = string.Empty;
		public static string WB_AppSecret = string.Empty;
		public static string WB_Redirect_Uri = string.Empty;

		/// <summary>
		/// The Google billing key the store's receipts are checked with on the device; none is held here.
		/// </summary>
		public static string IAB_PublicKey = string.Empty;

		/// <summary>
		/// URL scheme sent with the picture-share request.
		/// </summary>
		public static string IM_PicScheme = string.Empty;
	}
}
