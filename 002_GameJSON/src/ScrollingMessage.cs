/// <summary>
/// The menu headers' view of the scrolling notices (ScrollingMessageManager): whether a notice
/// is waiting to be shown.
/// </summary>
public static class ScrollingMessage
{
	/// <summary>
	/// A notice in its time window that was not read yet (any in its window with ignoreIsRead).
	/// </summary>
	public static bool HasNewMessage(bool ignoreIsRead = false)
	{
		return ScrollingMessageManager.GetInstance().HasNewMessage(ignoreIsRead);
	}
}
