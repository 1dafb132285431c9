using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's favourite (star/bookmark) and locked (sticky) marks on cards, runes and
/// essences, saved on the device as "id,id,..." and sent to the server with the next request
/// (API posts them while the matching Config flag is set); and the server-sent images and
/// notifications.
/// </summary>
public partial class Game
{
	static string _Ids(List<int> ids)
	{
		return string.Join(",", ids.Select(i => i.ToString()).ToArray());
	}

	// The ids kept on the device under key (empty when none are).
	static List<int> _ReadIds(string key)
	{
		List<int> ids = new List<int>();
		foreach (string each in IMPlayerPrefManager.GetString(key, string.Empty).Split(','))
		{
			int id;
			if (int.TryParse(each, out id)) ids.Add(id);
		}
		return ids;
	}

	public static void SetStar()
	{
		IMPlayerPrefManager.SetString("USER_BOOKMARK", _Ids(runtimeData.userBookmarkCards));
		Config.isMyFavChanged = true;
	}

	public static void SetSticky()
	{
		IMPlayerPrefManager.SetString("USER_STICKY", _Ids(runtimeData.userStickyCards));
		Config.isMyStickyChanged = true;
	}

	public static void SetStar_Rune()
	{
		IMPlayerPrefManager.SetString("USER_BOOKMARK_RUNE", _Ids(runtimeData.userBookmarkRunes));
		Config.isMyFavChanged_Rune = true;
	}

	public static void SetSticky_Rune()
	{
		IMPlayerPrefManager.SetString("USER_STICKY_RUNE", _Ids(runtimeData.userStickyRunes));
		Config.isMyStickyChanged_Rune = true;
	}

	public static void SetStar_Essence()
	{
		IMPlayerPrefManager.SetString("USER_BOOKMARK_ESSENCE", _Ids(runtimeData.userBookmarkEssences));
		Config.isMyFavChanged_Essence = true;
	}

	public static void SetSticky_Essence()
	{
		IMPlayerPrefManager.SetString("USER_STICKY_ESSENCE", _Ids(runtimeData.userStickyEssences));
		Config.isMyStickyChanged_Essence = true;
	}

	/// <summary>
	/// The maintenance images a reply listed ("link|image URL"), for the loading dialog.
	/// </summary>
	public static void SetMaintanceDownloadImage(string[] urls)
	{
		if (urls == null || urls.Length == 0) return;
		LoadingDialogImageManager.GetInstance().ImportLoadingImageList(urls);
	}

	/// <summary>
	/// Schedules the server's general notifications that are still ahead, when the player has
	/// notifications on.
	/// </summary>
	public static void SetGeneralNotifications(GameJSON.Notification[] notifications)
	{
		runtimeData.generalNotification = notifications;
		if (notifications == null || !Config.notificationOn) return;
		DateTime now = DateTime.UtcNow;
		foreach (GameJSON.Notification each in notifications)
		{
			if (each == null || string.IsNullOrEmpty(each.message)) continue;
			DateTime time = Watchdog.GetDateTime(each.timestamp);
			if (time > now)
			{
				Native.Notification.ScheduleLocalNotification(each.message, time, false);
			}
		}
	}
}
