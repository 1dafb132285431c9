using System;
using System.Collections.Generic;
using System.Linq;
using ResourcesManager;
using TOS;

/// <summary>
/// Game's smaller statics the pieces call: the request field names of the cached data
/// fingerprints, the anti-cheat figures sent with a floor's end, bundle preloading before a
/// floor, the social sign-in results, and the notification hooks.
/// </summary>
public partial class Game
{
	/// <summary>
	/// Keys of the runtime's local parameter cache.
	/// </summary>
	public static class LocalParameterKey
	{
		public const string CUSTOM_MESSAGE = "Custom_Message";
		public const string KEY_TEAM_PANEL = "KEY_TEAM_PANEL";
	}

	/// <summary>
	/// The request field each cached data table's fingerprint is sent under (floor enter/end);
	/// empty for a key that has none (the key itself is used then).
	/// </summary>
	static readonly Dictionary<string, string> _mappedStrings = new Dictionary<string, string>() {
		{ "API_DATA_SKILL_JSON", "y" },
		{ "API_DATA_REFINESKILL_JSON", "z" },
		{ "API_DATA_MONSTER_JSON", "ab" },
		{ "API_DATA_COMBINE_SKILL_JSON", "ac" },
		{ "API_DATA_TEAM_SKILL_JSON", "ad" },
		{ "API_DATA_SPECIAL_EVENT_SKILL_JSON", "ae" },
		{ "API_DATA_STORY_JSON", "af" },
		{ "API_DATA_STAGE_JSON", "ag" },
		{ "API_DATA_FLOOR_JSON", "ah" },
		{ "API_DATA_WORLD_JSON", "ai" },
		{ "API_DATA_MULTIPLAYRANKFLOOR_JSON", "aj" },
		{ "API_DATA_MONSTER_SKINS_JSON", "ak" },
		{ "API_DATA_DRAGON_LIST_JSON", "al" },
		{ "API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON", "am" },
		{ "API_DATA_GUILD_LEVELS_JSON", "an" },
	};

	public static string GetMappedString(string key)
	{
		string mapped;
		return key != null && _mappedStrings.TryGetValue(key, out mapped) ? mapped : string.Empty;
	}

	/// <summary>
	/// The run's figures the server checks the result against, by short field name.
	/// </summary>
	public static Dictionary<string, object> GetACSdata()
	{
		RuntimeData r = runtimeData;
		return new Dictionary<string, object>() {
			{ "ao", r.maxCombo },
			{ "ap", r.maxAttack },
			{ "aq", r.maxDamageTaken },
			{ "ar", r.minDamageTaken },
			{ "as", r.totalDamageTaken },
			{ "at", r.averageCombo },
			{ "au", r.totalDamageToEnemy },
			{ "av", r.totalDamageCountToEnemy },
			{ "aw", r.minDamageToEnemy },
			{ "ax", r.maxDamageToEnemy },
			{ "ay", r.dieTime },
			{ "az", r.monsterAttackTime },
		};
	}

	/// <summary>
	/// The same figures as one JSON text (sent as "acs" with its hash).
	/// </summary>
	public static string GetACSJson()
	{
		return JsonFx.Json.JsonWriter.Serialize(GetACSdata());
	}

	/// <summary>
	/// Unpacks the monsters' textures and animations ahead of the floor.
	/// </summary>
	public static void PreUnzipMonsterBundles(List<int> monsterIds)
	{
		if (monsterIds == null || monsterIds.Count == 0) return;
		List<int> ids = monsterIds.Distinct().ToList();
		BundleManager.UnzipMonsterTextures(ids);
		SpineLoader.Preload(ids);
	}

	/// <summary>
	/// Loads the floor's music ahead of the floor.
	/// </summary>
	public static void PreUnzipBgmBundles(List<BgmId> bgmIds)
	{
		if (bgmIds == null || bgmIds.Count == 0) return;
		AudioLoader.BGM.Preload(bgmIds.Distinct().ToList());
	}

	/// <summary>
	/// The last social sign-in: its kind ("twitter", "weibo", ...) and the account's uid, token,
	/// secret and name, kept for the registration views.
	/// </summary>
	public static void SocialAuthSuccess(string type, Dictionary<string, string> result)
	{
		string value;
		runtimeData.registrationType = type ?? string.Empty;
		runtimeData.registrationSocialUID = result != null && result.TryGetValue("uid", out value) ? value : string.Empty;
		runtimeData.registrationSocialToken = result != null && result.TryGetValue("token", out value) ? value : string.Empty;
		runtimeData.registrationSocialSecret = result != null && result.TryGetValue("secret", out value) ? value : string.Empty;
		runtimeData.registrationSocialName = result != null && result.TryGetValue("name", out value) ? value : string.Empty;
		NetworkCompleted(null);
	}

	public static void SocialAuthFailed()
	{
		runtimeData.registrationSocialUID = string.Empty;
		runtimeData.registrationSocialToken = string.Empty;
		runtimeData.registrationSocialSecret = string.Empty;
		runtimeData.registrationSocialName = string.Empty;
		NetworkCompleted(null);
		DialogBuilder dialog = new DialogBuilder();
		dialog.SetMessage(Locale.t("DIALOG_135"));
		dialog.AddButton(Locale.t("LABEL_OK"), null);
		dialog.Show();
	}

	/// <summary>
	/// Notifications: the local switch, and the push token the device was registered with (empty
	/// until the push service gave one); pushes reach onReceivedRemoteNotification through the
	/// scene's AndroidNoticaitonListener.
	/// </summary>
	public static bool localNotificationEnabled { get; private set; }
	public static string remoteNotificationToken { get; private set; }

	public Action onLocalNotificationOn;
	public Action<NotificationMessage> onReceivedRemoteNotification;

	static void AttachNotificationEvents()
	{
		localNotificationEnabled = Config.notificationOn;
		Native.Notification.onReceivedRemoteNotificationToken -= RemoteNotificationTokenReceived;
		Native.Notification.onReceivedRemoteNotificationToken += RemoteNotificationTokenReceived;
		// A token the device got before Game was made (ApplicationStart registers first).
		Native.Notification.Listen();
	}

	// No request of the client takes the token (nor the badge, alert and sound flags): it is kept.
	static void RemoteNotificationTokenReceived(string token, bool badge, bool alert, bool sound)
	{
		remoteNotificationToken = token;
	}

	/// <summary>
	/// Registers the device with the push service; the token it gives is handed on (Listen).
	/// </summary>
	public static void RegisterForRemoteNotifcation()
	{
		Native.Notification.Register();
		Native.Notification.Listen();
	}

	public static void LocalNotificationOn()
	{
		localNotificationEnabled = true;
		if (instance != null && instance.onLocalNotificationOn != null)
		{
			instance.onLocalNotificationOn();
		}
	}

	public static void LocalNotificationOff()
	{
		localNotificationEnabled = false;
	}

	public static void ReceivedRemoteNotification(NotificationMessage message)
	{
		if (instance != null && instance.onReceivedRemoteNotification != null)
		{
			instance.onReceivedRemoteNotification(message);
		}
	}
}
