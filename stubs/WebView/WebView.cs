// Stands in for the in-game web view plug-in (notices, terms): a page shown stays until Close. Nothing in the
// game opens one, so none is ever showing.
public static class WebView
{
	static string _url;

	public static bool isShowing() { return _url != null; }

	public static void Close() { _url = null; }
}
