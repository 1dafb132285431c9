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
