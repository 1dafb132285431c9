/*
 * Maps the running application version to a version key read from a CSV table. The singleton loads
 * the table once on first access and throws a UnityException if the file cannot be loaded. It
 * sorts entries by numeric version so the lookup can scan downward from the newest entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using OBDEZA;

public class SystemConfig
{
    private class ConfigSetting
    {
        public string version;
        public string versionKey;
    }
    private class ConfigSettingComparer : Comparer<ConfigSetting>
    {
        /// <summary>
        /// Compares version strings parsed as invariant-culture floats, so "1.10" counts as 1.1 and
        /// sorts below "1.5".
        /// </summary>
        public override int Compare(ConfigSetting a, ConfigSetting b)
        {
            float va = float.Parse(a.version, CultureInfo.InvariantCulture);
            float vb = float.Parse(b.version, CultureInfo.InvariantCulture);
            return va.CompareTo(vb);
        }
    }
    static SystemConfig _instance = null;
    private List<ConfigSetting> _configs;

    public SystemConfig()
    {
    }
    
    public static SystemConfig GetInstance()
    {
        if (_instance != null)
        {
            return _instance;
        }
        _instance = new SystemConfig();
        _instance.Init();
        return _instance;
    }

    private void Init()
    {
        MCSVFile csvFile = MCSVFile.LoadFile("CSV/SystemConfig");

        if (csvFile == null)
        {
            throw new UnityException("Init Error, Version Key File is not Exist.");
        }

        _configs = new List<ConfigSetting>();
        int numRow = csvFile.NumRow();
        // Reads every row except the last. Column 0 is the version and column 1 the key, with
        // "1.0" and "testingKey" passed as the defaults.
        for (int row = 0; row < numRow - 1; row++)
        {
            AddConfig(csvFile.GetString(row, 0, "1.0"), csvFile.GetString(row, 1, "testingKey"));
        }

        _configs.Sort(new ConfigSettingComparer());
    }


    #region PUBLIC_INTERFACE

    private void AddConfig(string version, string versionKey) {
        ConfigSetting config = new ConfigSetting();
        config.version = version;
        config.versionKey = versionKey;
        _configs.Add(config);
    }

    /// <summary>
    /// Returns the entry with the highest version not above the target. With entries 1.0, 1.5 and
    /// 2.0 and a target of 1.7, entry 2.0 gives -0.3 and is skipped, while 1.5 gives 0.2 and is
    /// returned. A target of 0.9 matches nothing and yields null.
    /// </summary>
    private ConfigSetting GetConfig(string version) {
        float target = float.Parse(version);
        float value;
        int count = _configs.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            value = float.Parse(_configs[i].version, CultureInfo.InvariantCulture);
            value = target - value;

            if (value >= 0)
            {
                return _configs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up the key for VersionConfig.VERSION and falls back to a fixed string when no entry is
    /// at or below that version.
    /// </summary>
    public static string versionKey {
        get {
            ConfigSetting config = GetInstance().GetConfig(VersionConfig.VERSION.ToString());
            return (config != null) ? config.versionKey : "testtesttesttest";
        }
    }

    #endregion
}
