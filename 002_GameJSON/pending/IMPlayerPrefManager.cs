using System;

/// <summary>
/// The static face of the player preferences. Every call goes to the one preference manager
/// (MPlayerPrefManager), whose overrides read and write PlayerPrefs; values reach the disk when
/// PlayerPrefs are saved (MPlayerPrefManager.Save).
/// </summary>
public abstract class IMPlayerPrefManager
{
	static IMPlayerPrefManager Manager
	{
		get { return MPlayerPrefManager.GetInstance(); }
	}

	public static void DeleteAll()
	{
		Manager._DeleteAll();
	}

	public static void SetInt(string key, int val)
	{
		Manager._SetInt(key, val);
	}

	public static void SetString(string key, string val)
	{
		Manager._SetString(key, val);
	}

	public static void SetBool(string key, bool val)
	{
		Manager._SetBool(key, val);
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		return Manager._GetInt(key, defaultValue);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		return Manager._GetString(key, defaultValue);
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		return Manager._GetBool(key, defaultValue);
	}

	public static bool HasKey(string key)
	{
		return Manager._HasKey(key);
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
