using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Preferences kept on the server: set locally with AddToServerPref, marked updated, and sent by
/// API with the next request as one "savedPref" string ("TYPE=value|TYPE=value"), after which
/// UpdateComplete clears the mark.
/// </summary>
public class ServerPrefManager
{
	public enum SERVER_PREF_TYPE
	{
		SHARE_INFO,
		FEVER_GUIDE,
	}

	static ServerPrefManager _instance;

	Dictionary<SERVER_PREF_TYPE, string> _prefs = new Dictionary<SERVER_PREF_TYPE, string>();
	bool _updated = false;

	public static ServerPrefManager GetInstance()
	{
		if (_instance == null) _instance = new ServerPrefManager();
		return _instance;
	}

	/// <summary>
	/// An unset preference reads as an empty string.
	/// </summary>
	public string GetServerPref(SERVER_PREF_TYPE type)
	{
		string value;
		return _prefs.TryGetValue(type, out value) ? value : string.Empty;
	}

	/// <summary>
	/// Setting the value it already has does not mark the preferences updated.
	/// </summary>
	public void AddToServerPref(SERVER_PREF_TYPE type, string value)
	{
		if (GetServerPref(type) == value && _prefs.ContainsKey(type)) return;
		_prefs[type] = value;
		_updated = true;
	}

	public bool isUpdated()
	{
		return _updated;
	}

	public void UpdateComplete()
	{
		_updated = false;
	}

	public string GetFullPref()
	{
		StringBuilder full = new StringBuilder();
		foreach (KeyValuePair<SERVER_PREF_TYPE, string> pair in _prefs)
		{
			if (full.Length > 0) full.Append('|');
			full.Append(pair.Key.ToString()).Append('=').Append(pair.Value);
		}
		return full.ToString();
	}
}
