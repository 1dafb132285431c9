namespace Prime31
{
	/// <summary>
	/// SSO_ONLY is 0, so it is the default value of a field.
	/// </summary>
	public enum FacebookSessionLoginBehavior
	{
		SSO_ONLY,		// log the user in using SSO. An error will be returned if the native Facebook app is not installed
		SSO_WITH_FALLBACK,	// log the user in using SSO if possible, falling back to a UIWebView
		SUPPRESS_SSO		// log the user in using a UIWebView
	}
}
