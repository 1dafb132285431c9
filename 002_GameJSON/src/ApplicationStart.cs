/*
 * Runs one-time startup work, guarded by a static flag: it seeds the cached story pref, refreshes
 * location, re-registers for remote notifications at most once per interval, clears pending
 * notifications, and runs first-install setup.
 */
using UnityEngine;

public class ApplicationStart : MonoBehaviour
{
	private static bool _started;

	public static void Fire()
	{
		if (!_started)
		{
			_started = true;
			if (!IMPlayerPrefManager.HasKey("MH_CACHE_RUNTIME_DATA_CURRENT_STORY"))
			{
				IMPlayerPrefManager.SetString("MH_CACHE_RUNTIME_DATA_CURRENT_STORY", string.Empty);
			}
			OBDEZA.LocationService.RefreshLocationInfo();
			int lastRegister = IMPlayerPrefManager.GetInt("GAME_LAST_NOTIFICATION_REGISTER", 0);
			int timeStamp = Watchdog.GetTimeStamp();
			// Registers only when more than 86400 has passed since the stored stamp; e.g. last
			// 1000 and now 87000 gives 86000, so registration is skipped.
			if (timeStamp - lastRegister > 86400)
			{
				IMPlayerPrefManager.SetInt("GAME_LAST_NOTIFICATION_REGISTER", timeStamp);
				Game.RegisterForRemoteNotifcation();
			}
			Native.Notification.CancelAllLocalNotifications();
			Native.Notification.ClearAllRemoteNotifications();
			if (Game.isFirstInstall)
			{
				OnFirstInstall();
				Game.isFirstInstall = false;
			}
		}
	}

	public static void OnFirstInstall()
	{
		Watchdog.LogWarning("ApplicationStart.OnFirstInstall()");
		NativePlugins.CreateShortCut();
	}
}
