using System;
using System.Collections.Generic;
using System.Linq;
using Native;

/// <summary>
/// The second request path (Game.WebRequests): GetRequest builds a request to the game server with the
/// same session fields API.Request adds, Game.WebRequest sends it and hands the reply to the
/// caller's handler, and the replies are checked with the same RespondChecker.
/// </summary>
public class NetworkManager
{
	/// <summary>
	/// The game API's base ("&lt;server&gt;/api/"), from Core.Config.
	/// </summary>
	public static string URL
	{
		get { return Core.Config.API_Base_URL; }
	}

	/// <summary>
	/// The same checker API's replies go through.
	/// </summary>
	public class RespondChecker : global::RespondChecker
	{
	}

	/// <summary>
	/// Parameters too large or private for the query string go in the posted JSON body, as API
	/// sends them.
	/// </summary>
	public static readonly HashSet<string> POST_KEYS = new HashSet<string>() {
		"gamePlayData", "playersInformation", "waveInfo", "acs", "restoreDump", "systemInfo",
		"bookmarks", "skins", "runes", "savedPref", "message", "notificationData",
	};

	/// <summary>
	/// Requests sent and not yet answered, with the handler that gets each reply.
	/// </summary>
	static readonly Dictionary<URLRequest, Action<URLRequest>> _pending = new Dictionary<URLRequest, Action<URLRequest>>();

	/// <summary>
	/// A request for the reply type T at url with the given parameters, plus the user's uid and
	/// session (once logged in) and the device fields, as API.Request sends them. Not sent yet.
	/// </summary>
	public static URLRequest GetRequest<T>(string url, Dictionary<string, object> param = null)
	{
		Dictionary<string, object> getParam = new Dictionary<string, object>();
		Dictionary<string, object> postParam = new Dictionary<string, object>();
		if (param != null)
		{
			foreach (KeyValuePair<string, object> pair in param)
			{
				if (POST_KEYS.Contains(pair.Key))
				{
					postParam[pair.Key] = pair.Value;
				}
				else
				{
					getParam[pair.Key] = pair.Value;
				}
			}
		}
		if (Game.runtimeData != null && Game.runtimeData.user != null)
		{
			getParam["uid"] = Game.runtimeData.user.uid;
			getParam["session"] = Game.runtimeData.user.session;
		}
		getParam["language"] = SystemInformation.Locale;
		getParam["platform"] = SystemInformation.Platform.ToLower();
		getParam["version"] = SystemInformation.Version;
		getParam["timestamp"] = Watchdog.GetTimeStamp().ToString();
		getParam["timezone"] = SystemInformation.TimeZone;

		URLRequest request = new URLRequest(url, Deliver, Failed, () => Game.NetworkWaiting(null));
		request.WithParam(getParam, postParam, postParam.Count > 0 ? JsonFx.Json.JsonWriter.Serialize(postParam) : string.Empty);
		string path = url.StartsWith(URL) ? url.Substring(URL.Length) : url;
		request.basePath = "/api/" + path;
		return request;
	}

	/// <summary>
	/// Sends request; its reply goes to onReply (a failed send goes to Game.NetworkFailed).
	/// </summary>
	public static void Send(URLRequest request, Action<URLRequest> onReply, API.Mode mode = API.Mode.NORMAL)
	{
		_pending[request] = onReply;
		request.Send((int)mode, 20000);
	}

	static void Deliver(URLRequest request)
	{
		Action<URLRequest> onReply;
		if (_pending.TryGetValue(request, out onReply))
		{
			_pending.Remove(request);
		}
		if (request.RespondHeader != null && request.RespondHeader.ContainsKey("HASH"))
		{
			request.hash = request.RespondHeader["HASH"];
		}
		if (onReply != null)
		{
			onReply(request);
		}
	}

	static void Failed(URLRequest request)
	{
		_pending.Remove(request);
		Game.NetworkFailed(request);
	}
}
