// Stands in for Prime31's Flurry analytics plug-in for Android: nothing is sent; the log flag is kept.
public static partial class FlurryAndroid
{
	public static bool logEnabled { get; private set; }

	public static void SetLogEnabled(bool enable)
	{
		logEnabled = enable;
	}
}
