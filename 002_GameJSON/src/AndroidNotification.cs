/// <summary>
/// The phone's push-notification plug-in (Android): Register asks for the device's push token,
/// GetId hands back the token received (empty until one came). There is no push service here, so
/// registering is recorded and no token ever comes (Native.Notification then tells no listener).
/// </summary>
public static class AndroidNotification
{
	private static string _token = string.Empty;

	private static bool _registered;

	public static void Register()
	{
		_registered = true;
	}

	public static string GetId()
	{
		return _token;
	}
}
