/*
 * Routes the static preference calls (ints, strings, bools, key checks and wiping everything) to
 * whatever object MPlayerPrefManager.GetInstance returns, whose protected overrides do the
 * storing. The static methods hold no state of their own. Float reads and writes and single-key
 * deletion are declared for subclasses but have no static entry here.
 */
using System;

/// <summary>
/// Static face of the PlayerPrefs wrapper: every call goes to the overrides of the one
/// MPlayerPrefManager instance.
/// </summary>
public abstract class IMPlayerPrefManager
{
	/// <summary>
	/// Looked up on every call, never cached here, so each call reaches whatever instance
	/// GetInstance returns at that moment.
	/// </summary>
	static IMPlayerPrefManager Current { get { return MPlayerPrefManager.GetInstance(); } }

	public static int GetInt(string key, int defaultValue = 0)
	{
		// The caller's default is passed through explicitly, so the defaults on the abstract
		// methods only matter when a subclass calls them directly.
		return Current._GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int val)
	{
		Current._SetInt(key, val);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		return Current._GetString(key, defaultValue);
	}

	public static void SetString(string key, string val)
	{
		Current._SetString(key, val);
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		return Current._GetBool(key, defaultValue);
	}

	public static void SetBool(string key, bool val)
	{
		Current._SetBool(key, val);
	}

	public static bool HasKey(string key)
	{
		return Current._HasKey(key);
	}

	public static void DeleteAll()
	{
		Current._DeleteAll();
	}

	protected abstract void _DeleteAll();
	protected abstract void _SetInt(string key, int val);
	protected abstract void _SetFloat(string key, float val);
	protected abstract void _SetString(string key, string val);
	protected abstract void _SetBool(string key, bool val);
	protected abstract int _GetInt(string key, int defaultValue = 0);
	protected abstract float _GetFloat(string key, float defaultValue = 0.0f);
	protected abstract string _GetString(string key, string defaultValue = "");
	protected abstract bool _GetBool(string key, bool defaultValue = false);
	protected abstract void _DeleteKey(string key);
	protected abstract bool _HasKey(string key);
}
