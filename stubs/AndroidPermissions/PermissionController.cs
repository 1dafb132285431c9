// Stands in for the Android runtime-permission plug-in (the game reaches it as OBDEZA.PermissionController):
// there is no permission prompt here, so a permission asked for is granted at once, with the answer string
// the Android side hands back; the system permission page opens nothing.
using System;

namespace OBDEZA
{
	public class PermissionController
	{
		public enum PermissionType
		{
			EXTERNAL_STORAGE = 0,
		}

		public const string PERMISSION_GRANTED = "PERMISSION_GRANTED";
		public const string PERMISSION_DENIED = "PERMISSION_DENIED";
		public const string PERMISSION_DENIED_NO_SHOWRATIONALE = "PERMISSION_DENIED_NO_SHOWRATIONALE";

		static PermissionController _instance;

		public static PermissionController GetInstance()
		{
			if (_instance == null) _instance = new PermissionController();
			return _instance;
		}

		// A grant lasts as long as the app's install: kept in its preferences.
		public bool IsPermissionGranted(PermissionType type) { return UnityEngine.PlayerPrefs.GetInt("android.permission." + type, 0) == 1; }

		// Asks for the permission; the answer is handed to the callback.
		public void GrantPermission(PermissionType type, Action<string> callback)
		{
			UnityEngine.PlayerPrefs.SetInt("android.permission." + type, 1);
			if (callback != null) callback(PERMISSION_GRANTED);
		}

		public void GoToSystemPermissionPage() { }
	}
}
