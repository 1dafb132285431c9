using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// PlayerPrefs 저장 방식 
/// 
/// PlayerPrefs는 크기 제한이 있기 때문에 
/// int, float, string, bool 등을 각각의 Dictionary에 보관한다.
/// 
/// 프로그램상으로 데이테를 변경할 경우, 캐시 데이터를 변경하게 되고 
/// 이 데이터는 Dictionary에 바로 반영된다.
/// 
/// 시점에 따라 Key를 지정한 후 SaveAll()를 호출하여 캐시 데이터를 JSon Serialize() 시키고 
/// 이것을 PlayerPrefs에 저장한다.
/// _isLoaded : 플레이어 프리프 정보를 한번 다 로드하고 있는지 체크하여 다른 곳에서 로드하지 않는 식으로 최적화 
/// </summary>
public class MPlayerPrefManager : IMPlayerPrefManager
{
    /// <summary>
    /// PlayerPrefs wrapper: the typed caches are saved to PlayerPrefs as one JSON string each by
    /// SaveAll, while the overrides below read and write PlayerPrefs directly.
    /// </summary>
    public static bool playerPrefForceUpdate = false;
    public static string SERVER_VERSION      = "Server_Data_Version";
	public static List<string> clientStoreList = new List<string>();

	bool _isLoaded = false;

	// 캐시 정보를 가지고 있는 다이나믹배열, 값을 추가, 변경할경우 먼저 데이터를 변경해 놓는다.
    Dictionary<string, int> _intDictionary    = new Dictionary<string, int>();
    Dictionary<string, float> _floatDictionary  = new Dictionary<string, float>();
    Dictionary<string, string> _stringDictionary = new Dictionary<string, string>();
    Dictionary<string, bool> _boolDictionary   = new Dictionary<string, bool>();

    private static MPlayerPrefManager _instance ;
    
    /// <summary>
    /// Lazy singleton; Init, and so LoadAll, runs once for each instance created, and again after
    /// ReleaseInstance.
    /// </summary>
    public static MPlayerPrefManager GetInstance()
    {
        if( _instance != null ) return _instance;
        _instance= new MPlayerPrefManager();
        _instance.Init();
        
        
        return _instance;
    }
    
    public static void ReleaseInstance()
    {
        _instance = null;
    }
    
    public Type ClassType()
    {
        return this.GetType();
    }

    public void Init()
    {
        LoadAll();

        if (Game.Config.chatOn) {
        }
    }

    public void RemoveAll()
    {
	}

    /// <summary>
    /// Flushes PlayerPrefs to disk and times the flush with the watchdog; this does not serialize
    /// the caches.
    /// </summary>
    public static void Save()
    {
		Watchdog.SetTimer("PP.Flush");
        UnityEngine.PlayerPrefs.Save();
		Watchdog.ReadTimer("PP.Flush");
    }

	/// <summary>
	/// 캐시 정보를 직렬화해서 저장
	/// </summary>
    public void SaveAll()
    {
        // 각각의 딕션어리를 json 스트링화 하여 playerPrefab에 저장한는 방식이다.
        string sJson = JsonWriter.Serialize(_intDictionary);
        // These short keys share the PlayerPrefs keyspace with other keys, so _DeleteAll erases
        // the caches too.
        UnityEngine.PlayerPrefs.SetString("_i", sJson);
        
        sJson = JsonWriter.Serialize(_floatDictionary);
        UnityEngine.PlayerPrefs.SetString("_f", sJson);
        
        sJson = JsonWriter.Serialize(_stringDictionary);
        UnityEngine.PlayerPrefs.SetString("_s", sJson);
        
        sJson = JsonWriter.Serialize(_boolDictionary);
        UnityEngine.PlayerPrefs.SetString("_b", sJson); 

        UnityEngine.PlayerPrefs.Save();
    }
    
	/// <summary>
	/// PlayerPlef에서 json을 역직렬화 해서 캐시 정보를 복구한다.
	/// </summary>
	public void LoadAll()
    {
        // Loads only once; later calls keep the in-memory caches even if PlayerPrefs changed
        // since.
        if (_isLoaded) return;

        // 세이브때와 반대로 playerPrefab에서 json스트링들을 읽고
        // 이것을 역직렬화해서 데이타를 딕션어리에 넣는다. 
        string sJson = UnityEngine.PlayerPrefs.GetString("_i");
        // An empty or literal "null" value means nothing was saved, so an empty dictionary is used
        // and later code can assume the caches are not null.
        if (!string.IsNullOrEmpty(sJson) && !sJson.Equals("null", StringComparison.OrdinalIgnoreCase))
            _intDictionary = JsonReader.Deserialize<Dictionary<string, int>>(sJson);
        else _intDictionary = new Dictionary<string, int>();
        
        sJson = UnityEngine.PlayerPrefs.GetString("_f");
        if (!string.IsNullOrEmpty(sJson) && !sJson.Equals("null", StringComparison.OrdinalIgnoreCase))
            _floatDictionary = JsonReader.Deserialize<Dictionary<string, float>>(sJson);
        else _floatDictionary = new Dictionary<string, float>();
        
        sJson = UnityEngine.PlayerPrefs.GetString("_s");
        if (!string.IsNullOrEmpty(sJson) && !sJson.Equals("null", StringComparison.OrdinalIgnoreCase))
            _stringDictionary = JsonReader.Deserialize<Dictionary<string, string>>(sJson);
        else _stringDictionary = new Dictionary<string, string>();
        
        sJson = UnityEngine.PlayerPrefs.GetString("_b");
        if (!string.IsNullOrEmpty(sJson) && !sJson.Equals("null", StringComparison.OrdinalIgnoreCase))
            _boolDictionary = JsonReader.Deserialize<Dictionary<string, bool>>(sJson);
        else _boolDictionary = new Dictionary<string, bool>();
        _isLoaded = true;
    }

	#region Override Methods

	/// <summary>
	/// 케이스별로 처리방식이 다르다. 
	/// 빈값으로 삭제할수도 있고, 혹은 키 자체를 삭제할 수도 있다.
	/// </summary>
	protected override void _DeleteAll() 
    {
        UnityEngine.PlayerPrefs.DeleteAll();
    }
    
    protected override void _SetInt(string key, int val)
    {
        UnityEngine.PlayerPrefs.SetInt(key, val);
    }
    
    protected override void _SetFloat(string key, float val)
    {
        UnityEngine.PlayerPrefs.SetFloat(key, val);
    }

	/// <summary>
	/// string 데이터는 저장전후로 암호화 과정을 거친다.
	/// </summary>
	protected override void _SetString(string key, string val)
	{
		// Only these three keys are encrypted; _GetString must decrypt exactly the same set with
		// the matching method, or the stored values cannot be read back.
		if (key.Equals("MH_CACHE_GAMEPLAY_DATA_ALL")) {
			val = Game.EncryptGameplayCache(val);
			UnityEngine.PlayerPrefs.SetString(key, val);
		}
		else if (key.Equals("MH_CACHE_API_DATA_JSON") || key.Equals("MH_CACHE_RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA")) {
			val = Game.EncryptApiCache(val);
			UnityEngine.PlayerPrefs.SetString(key, val);
		}
		else {
			UnityEngine.PlayerPrefs.SetString(key, val);
		}
	}
    
    protected override void _SetBool(string key, bool val)
    {
        int iVal = ( val ) ? 1 : 0;
        UnityEngine.PlayerPrefs.SetInt(key, iVal);
    }
    
    protected override int _GetInt(string key, int defaultValue = 0)
    {
        return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
    }
    
    protected override float _GetFloat(string key, float defaultValue = 0.0f)
    {
        return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
    }

	/// <summary>
	/// string 데이터는 저장전후로 암호화 과정을 거친다.
	/// </summary>
	protected override string _GetString(string key, string defaultValue = "")
	{
		// The default value also goes through decryption for these keys, since it is passed to the
		// decrypt call like any stored value.
		string v = UnityEngine.PlayerPrefs.GetString(key, defaultValue);

		if (key.Equals("MH_CACHE_GAMEPLAY_DATA_ALL")) {
			v = Game.DecryptGameplayCache(v);
		}
		else if (key.Equals("MH_CACHE_API_DATA_JSON") || key.Equals("MH_CACHE_RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA")) {
			v = Game.DecryptApiCache(v);
		}

		return v;
	}
    
    protected override bool _GetBool(string key, bool defaultValue = false)
    {
        int iDefaultValue = ( defaultValue ) ? 1 : 0;
        int iVal    = UnityEngine.PlayerPrefs.GetInt(key, iDefaultValue);
        // Any nonzero int reads as true.
        return ( iVal == 0 ) ? false : true;
    }

	protected override void _DeleteKey(string key) {
		UnityEngine.PlayerPrefs.DeleteKey(key);
	}

	protected override bool _HasKey(string key) {
		return UnityEngine.PlayerPrefs.HasKey(key);
	}
	#endregion
}
