using UnityEngine;

namespace Analytics
{
	/// <summary>
	/// The Flurry analytics plug-in's entry point (one component, Flurry.Instance, from
	/// MonoSingleton). StartSession keeps the API keys and marks the session started; nothing is
	/// sent anywhere (analytics do nothing visible here).
	/// </summary>
	public sealed class Flurry : MonoSingleton<Flurry>
	{
		private string _apiKeyIOS;
		private string _apiKeyAndroid;
		private bool _sessionStarted;

		/// <summary>Starts the session with the key of each platform (empty keys start nothing).</summary>
		public void StartSession(string apiKeyIOS, string apiKeyAndroid)
		{
			if (string.IsNullOrEmpty(apiKeyIOS) && string.IsNullOrEmpty(apiKeyAndroid))
			{
				return;
			}
			_apiKeyIOS = apiKeyIOS;
			_apiKeyAndroid = apiKeyAndroid;
			_sessionStarted = true;
		}
	}
}
