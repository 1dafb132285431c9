using System;
using System.Collections.Generic;

namespace OBDEZA
{
	/// <summary>
	/// The app's runtime permissions. This platform has no runtime permission prompt, so every
	/// permission the app asks for is granted at once (the answer strings are the ones the Android
	/// side hands back).
	/// </summary>
	public class PermissionController
	{
		public enum PermissionType
		{
			EXTERNAL_STORAGE = 0,
		}

		public const string PERMISSION_GRANTED = "PERMISSION_GRANTED";
		public const string PERMISSION_DENIED = "PERMISSION_DENIED";
		public const string PERMISSION_DENIED_NO_SHOWRATIONALE = "PERMISSION_DENIED_NO_SHOWRATIONALE";

		private static PermissionController _instance;
		private readonly HashSet<PermissionType> _granted = new HashSet<PermissionType>();

		/// <summary>Times the system permission page was asked for.</summary>
		public int systemPermissionPageRequests;

		public static PermissionController GetInstance()
		{
			if (_instance == null)
			{
				_instance = new PermissionController();
			}
			return _instance;
		}

		public bool IsPermissionGranted(PermissionType type)
		{
			return _granted.Contains(type);
		}

		/// <summary>Asks for the permission; the answer is handed to the callback.</summary>
		public void GrantPermission(PermissionType type, Action<string> callback)
		{
			_granted.Add(type);
			if (callback != null)
			{
				callback(PERMISSION_GRANTED);
			}
		}

		public void GoToSystemPermissionPage()
		{
			systemPermissionPageRequests++;
		}
	}
}
