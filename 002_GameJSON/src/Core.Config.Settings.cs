using System;
using UnityEngine;

/// <summary>
/// The build settings the rest of the game reads from Core.Config: limits, sell prices, version,
/// app identity, sharing/analytics switches (off: no outside service is used), the patch servers
/// (on the game server named by GAME_SERVER_URL) and the guild settings.
/// </summary>
public static partial class Core
{
	public static partial class Config
	{
		#region Version and identity

		public static double VERSION { get { return VersionConfig.VERSION; } }
		public static int REVISION { get { return VersionConfig.REVISION; } }

		public static string Application_Name = "Game";
		public static string NAME_SPACE = "game";
		public static string defaultLocale = "zh_TW";

		/// <summary>
		/// Social and analytics keys: none is held, so those services stay off.
		/// </summary>
		public static string FB_AppId = string.Empty;
		public static string FB_AppNamespace = string.Empty;
		public static string Google_ConversionId = string.Empty;
		public static string flurryId = string.Empty;
		public static string[] fb_app_event_blacklist = new string[0];
		public static float fb_app_event_sample_percentage = 0f;

		public static bool enableAutoOpenGraph = false;
		public static bool enableAnalyticsTracking = false;

		#endregion

		#region Links

		/// <summary>
		/// The scheme of the game's deep links ("scheme://?...") and of the LINE share links.
		/// </summary>
		public static string deepLinkURLScheme = "game";
		public static string lineDeepLinkURLScheme = "gameline";
		public static string LINE_ENTER_COOPPLAY_VIEWINDEX = "coopplay";
		public static string LINE_ENTER_ROOM_CODE = "roomcode";
		public static string LINE_CHANGE_HELPER_URL = "line://msg/text/";

		public static string helpdeskUrl = string.Empty;
		public static string helpdeskMail = string.Empty;

		/// <summary>
		/// Seconds before a web view's close button shows.
		/// </summary>
		public static float WEBVIEW_CLOSE_BUTTON_DELAY = 3f;

		/// <summary>
		/// Sample images for the announcement board's test mode.
		/// </summary>
		public static string[] TEST_IMAGE_URL_ARRAY = new string[0];

		/// <summary>
		/// Where patch bundles are downloaded from: the game server's "patch/" folder.
		/// </summary>
		public static string[] Patch_Server_URL
		{
			get
			{
				string url = ServerURL;
				return string.IsNullOrEmpty(url) ? new string[0] : new string[] { url + "/patch/" };
			}
		}

		/// <summary>
		/// Free disk space (MB) a patch download needs.
		/// </summary>
		public static long MIN_AVAILABLE_DISK_SPACE = 200;

		#endregion

		#region Debug

		/// <summary>
		/// The debug console's report buttons (DebugConsole.OnGUI): on only where the setting
		/// GAME_DEBUG_CONSOLE names them, as a development build's debug-console setting would
		/// (e.g. "enablePlayerDebug,enablePlayerBugReport"); off by default.
		/// </summary>
		public static bool staffReportBtn { get { return DebugConsoleFlag("staffReportBtn"); } }
		public static bool enablePlayerDebug { get { return DebugConsoleFlag("enablePlayerDebug"); } }
		public static bool enablePlayerBugReport { get { return DebugConsoleFlag("enablePlayerBugReport"); } }

		static bool DebugConsoleFlag(string name)
		{
			string flags = Environment.GetEnvironmentVariable("GAME_DEBUG_CONSOLE");
			return flags != null && Array.IndexOf(flags.Split(','), name) >= 0;
		}

		#endregion

		#region Limits and prices

		public static int MAX_USER_LEVEL = 999;
		public static int MAX_INVENTORY_CAPACITY = 2000;
		public static int MAX_RUNE_INVENTORY_CAPACITY = 500;

		/// <summary>
		/// Longest shown user/guild/room name, in characters.
		/// </summary>
		public static int nameLength = 12;
		public static int MIN_EMAIL_PASSWORD_LENGTH = 6;

		public static bool enableMultiplayRankMode = true;
		public static bool enableMultiplayNormalMode = true;

		/// <summary>
		/// Coin per bonus card in a merge.
		/// </summary>
		public static int UPGRADE_CARDBOUNS_COST = 100;

		/// <summary>
		/// Seconds a new card, rune or title counts as new.
		/// </summary>
		public static int CARD_IS_NEW_PERIOD = 86400;

		public static int SELL_COIN_RUNE_STAR1 = 100;
		public static int SELL_COIN_RUNE_STAR2 = 300;
		public static int SELL_COIN_RUNE_STAR3 = 1000;
		public static int SELL_COIN_ESSENCE_STAR1 = 100;
		public static int SELL_COIN_ESSENCE_STAR2 = 300;
		public static int SELL_COIN_ESSENCE_STAR3 = 1000;

		/// <summary>
		/// Selling runes or essences of at least this star asks first.
		/// </summary>
		public static int MIN_RARE_WARNING_RUNE_ESSENCE = 3;

		#endregion

		/// <summary>
		/// Colours of the card frames' bonus text.
		/// </summary>
		public static class COLOR
		{
			public static Color CARD_BONUS = new Color(1f, 0.8f, 0f, 1f);
			public static Color TRANSPARENT = new Color(0f, 0f, 0f, 0f);
		}

		/// <summary>
		/// The guild rules: what founding a guild needs, how many sub-leaders it may have, the
		/// waits (seconds) after leaving, being dismissed or fired, the guild key item and the
		/// war's time limit.
		/// </summary>
		public static class GuildSetting
		{
			public class Requirement
			{
				public int level;
				public int coins;
				public int diamonds;
			}

			public static Requirement CreateRequirement = new Requirement() { level = 10, coins = 100000, diamonds = 0 };
			public static int maximumSubLeader = 3;
			public static int punishmentLeaver = 86400;
			public static int punishmentDismiss = 86400;
			public static int punishmentFire = 86400;
			public static int keyItemIndex = 1;
			public static int guildWarLimitTime = 86400;
			public static bool showEventPointSorting = false;
		}
	}
}
