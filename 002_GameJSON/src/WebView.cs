/// <summary>
/// The in-game web page (notices, terms). No web view is embedded here: opening a page is kept
/// as the page shown until Close, so the back button closes it first.
/// </summary>
public static class WebView
{
	private static string _url;

	public static string url
	{
		get { return _url; }
	}

	public static bool isShowing()
	{
		return _url != null;
	}

	public static void Close()
	{
		_url = null;
	}
}
