/*
 * Builds a static lookup from key to localized message out of the locale CSV, and uses the same
 * pass to reload weighted game tips into TipsManager. GetString and CheckKey read whichever
 * dictionary is current. SetUpDicticonary fills a fresh dictionary and swaps it in only at the
 * end.
 */
using System;
using System.Text;
using System.Collections.Generic;
using OBDEZA;

public class SimpleLocale
{
    public UnityEngine.TextAsset localeFile;
    public string locale_str;

    private static Dictionary<string, string> _localeDictionary = new Dictionary<string, string>();

    public static bool CheckKey(string key)
    {
        if (_localeDictionary.ContainsKey(key))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// On a miss the key itself comes back, so a missing translation shows its label.
    /// </summary>
    public static string GetString(string key)
    {
        if (_localeDictionary.ContainsKey(key))
        {
            return _localeDictionary[key];
        }
        return key;
    }

    public static Dictionary<string, string> dict
    {
        get { return _localeDictionary; }
        set { _localeDictionary = value; }
    }

    public static void SetUpDicticonary()
    {
        Watchdog.SetTimer("Locale::SetUpDicticonary");
		var csvfile = ResourcesManager.CSVManager.instance.Load(TOS.CsvId.LOCALE);
        if (csvfile == null)
            return;
        // Rows go into a separate dictionary, so readers keep the previous one until the load
        // finishes.
        Dictionary<string, string> _dict = new Dictionary<string, string>();
        int rowNumber = csvfile.NumRow();

        // clear tips
        TipsManager.GetInstance().Reset();

        string k= string.Empty;
        string msg = string.Empty; 
        // Reads every row of the table.
        for (int r = 0; r < rowNumber; ++r)
        {
            k = string.Empty;
            msg = string.Empty;
            if (!string.IsNullOrEmpty(csvfile.GetString(r, 0)))
            {
                k = csvfile.GetString(r, 0);
                // Column 0 holds the key and column 2 holds the text.
                msg = csvfile.GetString(r, 2);
                try
                {
                    // When a key repeats, the first row's text is kept and the later row is only
                    // logged.
                    _dict.Add(k, msg);
                }
                catch (Exception)
                {
                    Watchdog.LogError("[SimpleLocale] (Duplicated Translation Label) Key: " + k + " Msg: " + msg);
                }

                //check if belongs to gameTips
                string[] splits = k.Split('_');
                int level = 0;
                // Only a key like "TIP_12" qualifies. "TIP_50_3" splits into three parts and is
                // skipped.
                if (splits.Length == 2 && k.StartsWith("TIP_") && int.TryParse(splits[1], out level))
                {
                    TipsManager.GetInstance().AddTips(k, msg);
                }
            }
        }
        dict = _dict;
        Watchdog.ReadTimer("Locale::SetUpDicticonary");
    }
}
