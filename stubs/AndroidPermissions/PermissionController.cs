// Stands in for the Android runtime-permission plug-in (the game reaches it as OBDEZA.PermissionController):
// there is no permission prompt here, so a permission asked for is granted at once, with the answer string
// the Android side hands back; the system permission page opens nothing.
using System;
using System.Collections.Generic;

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
		readonly HashSet<PermissionType> _granted = new HashSet<PermissionType>();
		// the device the grants were given on (its storage): another device asks again
		readonly string _device = UnityEngine.Application.persistentDataPath;

		public static PermissionController GetInstance()
		{
			if (_instance == null || _instance._device != UnityEngine.Application.persistentDataPath) _instance = new PermissionController();
			return _instance;
		}

		public bool IsPermissionGranted(PermissionType type) { return _granted.Contains(type); }

		// Asks for the permission; the answer is handed to the callback.
		public void GrantPermission(PermissionType type, Action<string> callback)
		{
			_granted.Add(type);
			if (callback != null) callback(PERMISSION_GRANTED);
		}

		public void GoToSystemPermissionPage() { }
	}
}
