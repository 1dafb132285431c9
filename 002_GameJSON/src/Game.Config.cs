using System;

public partial class Game
{
	public partial class Config
	{
		/// <summary>
		/// Raised after a setting that is saved to the preferences changes.
		/// </summary>
		public static Action onGameConfigChanged;

		private static VisualEffectLevel _CurrentVisualEffectLevel;

		private static bool _chatOn;

		private static bool _isMyFavChanged;
		private static bool _isMyStickyChanged;
		private static bool _isMyFavChanged_Rune;
		private static bool _isMyStickyChanged_Rune;
		private static bool _isMyFavChanged_Essence;
		private static bool _isMyStickyChanged_Essence;
		private static bool _isSkinChanged;
		private static bool _isRunesUpdated;

		/// <summary>
		/// Saved like the other switches (on unless turned off); read from the preferences once,
		/// then kept until it is set again.
		/// </summary>
		public static bool chatOn
		{
			get
			{
				if (_chatOnIsDirty)
				{
					_chatOn = IMPlayerPrefManager.GetInt("UserConfig_chatOn", 1) == 1;
					_chatOnIsDirty = false;
				}
				return _chatOn;
			}
			set
			{
				IMPlayerPrefManager.SetInt("UserConfig_chatOn", (value == true) ? 1 : 0);
				_chatOn = value;
				_chatOnIsDirty = false;
				Game.RunAction(onGameConfigChanged);
			}
		}
	}
}

public partial class Game
{
	public partial class Config
	{
		/// <summary>
		/// The arena reward page last shown (1 or 2).
		/// </summary>
		public static int arenaAwardViewIndex
		{
			get { return IMPlayerPrefManager.GetInt("UserConfig_arenaAwardViewIndex", 1); }
			set { IMPlayerPrefManager.SetInt("UserConfig_arenaAwardViewIndex", value); }
		}

		/// <summary>
		/// Music and sound volumes, 0 to 1.
		/// </summary>
		public static float bgmVolume
		{
			get { return IMPlayerPrefManager.GetInt("UserConfig_bgmVolume", 100) / 100f; }
			set
			{
				IMPlayerPrefManager.SetInt("UserConfig_bgmVolume", (int)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 100f));
				Game.RunAction(onGameConfigChanged);
			}
		}

		public static float sfxVolume
		{
			get { return IMPlayerPrefManager.GetInt("UserConfig_sfxVolume", 100) / 100f; }
			set
			{
				IMPlayerPrefManager.SetInt("UserConfig_sfxVolume", (int)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 100f));
				Game.RunAction(onGameConfigChanged);
			}
		}

		public static bool chatFilterOn
		{
			get { return IMPlayerPrefManager.GetInt("UserConfig_chatFilterOn", 1) == 1; }
			set
			{
				IMPlayerPrefManager.SetInt("UserConfig_chatFilterOn", value ? 1 : 0);
				Game.RunAction(onGameConfigChanged);
			}
		}

		public static bool chatPushOn
		{
			get { return IMPlayerPrefManager.GetInt("UserConfig_chatPushOn", 1) == 1; }
			set
			{
				IMPlayerPrefManager.SetInt("UserConfig_chatPushOn", value ? 1 : 0);
				Game.RunAction(onGameConfigChanged);
			}
		}

		/// <summary>
		/// Until this time (timestamp) the player may not report another chat picture.
		/// </summary>
		public static int ReportIMPicTimeStamp
		{
			get { return IMPlayerPrefManager.GetInt("UserConfig_ReportIMPicTimeStamp", 0); }
			set { IMPlayerPrefManager.SetInt("UserConfig_ReportIMPicTimeStamp", value); }
		}

		public static bool cardRewardAnimationOn
		{
			get { return IMPlayerPrefManager.GetInt("UserConfig_cardRewardAnimationOn", 1) == 1; }
			set
			{
				IMPlayerPrefManager.SetInt("UserConfig_cardRewardAnimationOn", value ? 1 : 0);
				Game.RunAction(onGameConfigChanged);
			}
		}
	}
}
