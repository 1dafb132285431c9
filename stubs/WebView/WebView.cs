// Stands in for the native web view the game opens pages in (notices, contact, terms): no page is
// drawn; a page opened counts as shown until it is closed (the back key closes it first), and
// closing it runs the opener's callback.
using System;

public static class WebView
{
	private static string _url;
	private static Action _onClose;

	public static string url
	{
		get { return _url; }
	}

	/// <summary>
	/// The close button would show after closeButtonDelay seconds; closeDelay (seconds, as its
	/// callers give it) is kept with them: nothing here settles what it does.
	/// </summary>
	public static float closeButtonDelay { get; private set; }
	public static int closeDelay { get; private set; }

	public static void Show(string url, Action onClose, float closeButtonDelay, int closeDelay)
	{
		_url = url;
		_onClose = onClose;
		WebView.closeButtonDelay = closeButtonDelay;
		WebView.closeDelay = closeDelay;
	}

	public static bool isShowing()
	{
		return _url != null;
	}

	public static void Close()
	{
		Action onClose = _onClose;
		_url = null;
		_onClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
