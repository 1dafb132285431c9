// Stands in for the Weibo sign-in plugin: it accepts the calls and never signs anyone in, so no
// login event is ever raised.
using System;

public static partial class WeiboConnect
{
	public static void Init(string appId, string appSecret)
	{
	}

	/// <summary>The sign-in page: nobody signs in, so neither login event is raised.</summary>
	public static void Login(string redirectUri)
	{
	}
}

public static partial class WeiboManager
{
	public static event Action<string> onLoginSuccess;
	public static event Action onLoginFail;

	/// <summary>Drops every handler the game attached before a new login.</summary>
	public static void ResetEvents()
	{
		onLoginSuccess = null;
		onLoginFail = null;
	}
}
