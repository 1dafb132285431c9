/*
 * Turns an incoming app-link result into parsed deep-link records and tracks whether a new one is
 * waiting to be handled. The first GetInstance call builds the one shared instance and runs _Init,
 * which resets state and at once processes any result InputListener already holds;
 * CheckFetchDeepLinkString processes that result again later. A link string that parses as an
 * absolute URI with one of two configured schemes becomes a DeepLinkData, which is stored as the
 * last record, appended to the list, and marked as new. Callers read that mark with HaveNewData
 * and clear it with SetLastDataAsChecked, and Redeem_DL splits a record's query into campaign,
 * channel and redeem values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeepLinkSystem
{
    /// <summary>
    /// Created on the first GetInstance call and never reset, so every caller shares one list, one
    /// last record and one new-data flag.
    /// </summary>
    private static DeepLinkSystem _instance;

    public const string LABEL_NORMAL = "LABEL_697";
    public const string LABEL_SUCCESS = "LABEL_698";
    public const string LABEL_FAIL1 = "LABEL_701"; //{@errorCode}
    public const string LABEL_FAIL2 = "LABEL_699";
    public const string LABEL_FAIL3 = "LABEL_700";

    private List<DeepLinkData> _datas;
    private DeepLinkData _last;
    /// <summary>
    /// Set when a link is accepted or when error 1001 re-arms the last record; cleared only by
    /// SetLastDataAsChecked or by OverrideSetLastData(false).
    /// </summary>
    private bool _newDeepLinkCall = false;

    /// <summary>
    /// Gates GetLastData, SetLastData, HaveNewData and LastDataCallBackFail, which answer null, do
    /// nothing or return false until _Init has run.
    /// </summary>
    private bool _initSuccess = false;

#region Singleton
    public static DeepLinkSystem GetInstance()
    {
        if (_instance != null) { return _instance; }

        // The field is assigned before _Init runs, so any GetInstance call reached during _Init
        // returns this object instead of building a second one.
        _instance = new DeepLinkSystem();
        _instance._Init();
        return _instance;
    }

    private void _Init()
    {
        _newDeepLinkCall = false;
        Clear();

        _datas = new List<DeepLinkData>();
        // This is set before the pending result is processed, so the getters already answer during
        // that first processing.
        _initSuccess = true;

        Debug.Log("Deep link system entered");
        Watchdog.Log("Deep link system entered");

        // A link that arrived before the singleton existed is handled here straight away; with no
        // pending result nothing is parsed and Game.CheckDeepLink is not called.
        if (InputListener.deepLinkResult != null)
            _FetchDeepLinkStringCallback(InputListener.deepLinkResult);
    }
#endregion 

    public void CheckFetchDeepLinkString()
    {
        _FetchDeepLinkStringCallback(InputListener.deepLinkResult);
    }

    /// <summary>
    /// Only a non-null result does anything. An error string is logged and nothing is stored;
    /// otherwise the link text comes from InputListener.fbDeeplinkOutput rather than from the
    /// result's own URL fields, and empty output is ignored. Game.CheckDeepLink runs for every
    /// non-null result, including errors and rejected links.
    /// </summary>
    private void _FetchDeepLinkStringCallback(IAppLinkResult result)
    {
        if (result != null)
        {
            Debug.Log("_FetchDeepLinkStringCallback 1111");

            Watchdog.Log("Received Deeplink, Data is "
             + " cancelled : " + result.Cancelled
             + " rawresult : " + result.RawResult
             + " ref : " + result.Ref
             + " target url : " + result.TargetUrl
             + " Url : " + result.Url);

            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("_FetchDeepLinkStringCallback 22222");

                Debug.LogError(result.Error);
            }
            else if (!string.IsNullOrEmpty(InputListener.fbDeeplinkOutput))
            {
                Debug.Log("_FetchDeepLinkStringCallback 3333");
                DeepLinkData tmpData = null;
                tmpData = _CreateDeepLinkData(InputListener.fbDeeplinkOutput);

                Watchdog.LogWarning("Will try create deep link data 5");
                // A rejected string, one that is not an absolute URI or has neither configured
                // scheme, yields null and leaves the last record and the flag untouched.
                if (tmpData != null)
                {
                    _last = tmpData;
                    Watchdog.LogWarning("Will try create deep link data 6");
                    // Every accepted call appends, so processing the same pending output twice
                    // stores it twice, until SetLastDataAsChecked empties fbDeeplinkOutput.
                    _datas.Add(_last);
                    _newDeepLinkCall = true;
                }
            }

            Game.CheckDeepLink(null);
        }
    }

    public DeepLinkData CreateDeepLinkData(string data)
    {
        return _CreateDeepLinkData(data);
    }

    private DeepLinkData _CreateDeepLinkData(string data)
    {
        Watchdog.LogWarning("Will try create deep link data 1");

        Watchdog.LogWarning("string output data is " + data);

        Uri tmpUri;
        if (!Uri.TryCreate(data, UriKind.Absolute, out tmpUri))
        {
            return null;
        }
        Watchdog.LogWarning("Will try create deep link data 2");

        if (!tmpUri.Scheme.Equals(Core.Config.deepLinkURLScheme)
            && !tmpUri.Scheme.Equals(Core.Config.lineDeepLinkURLScheme))
        {
            return null;
        }
        Watchdog.LogWarning("Will try create deep link data 3");

        DeepLinkData tmpData = new DeepLinkData(tmpUri.Scheme, tmpUri.Host, tmpUri.Query);
        return tmpData;
    }

    public bool IsInitSuccess()
    {
        return _initSuccess;
    }

    /// <summary>
    /// ToArray returns a new array, so callers can't add to or remove from the stored list through
    /// it.
    /// </summary>
    public DeepLinkData[] GetAllDatas()
    {
        return _datas.ToArray();
    }

    public int GetDatasCount()
    {
        return _datas.Count;
    }

    /// <summary>
    /// Unlike the flag and last-record methods, this has no _initSuccess check; it builds the list
    /// if it is null.
    /// </summary>
    public void AddDatas(DeepLinkData tmpData)
    {
        if (_datas != null)
        {
            _datas.Add(tmpData);
        }
        else
        {
            _datas = new List<DeepLinkData>();
            _datas.Add(tmpData);
        }
    }

    public DeepLinkData GetLastData()
    {
        if (!_initSuccess) { return null; }

        return _last;
    }

    public void SetLastData(DeepLinkData tmpData)
    {
        if (!_initSuccess) { return; }

        _last = tmpData;
    }

    public bool HaveNewData()
    {
        if (!_initSuccess) { return false; }

        if (_newDeepLinkCall) { return true; }
        return false;
    }

    /// <summary>
    /// Writes the flag directly, without the _initSuccess check, so a caller can force or suppress
    /// a pending link without changing _last.
    /// </summary>
    public void OverrideSetLastData(bool enable = true)
    {
        _newDeepLinkCall = enable;
    }

    /// <summary>
    /// Acts only while a link is pending. It clears the flag and empties fbDeeplinkOutput, so a
    /// later CheckFetchDeepLinkString finds nothing to parse again.
    /// </summary>
    public void SetLastDataAsChecked()
    {
        if (_newDeepLinkCall)
        {
            _newDeepLinkCall = false;
            InputListener.fbDeeplinkOutput = string.Empty;
        }
    }

    /// <summary>
    /// Re-raises the flag so that the same last record reads as new again; CreateDeepLinkFailDialog
    /// calls this for error 1001.
    /// </summary>
    public void LastDataCallBackFail()
    {
        if (!_initSuccess) { return; }

        _newDeepLinkCall = true;
    }

    /// <summary>
    /// Empties the stored records but leaves _last and the new-data flag as they are.
    /// </summary>
    public void Clear()
    {
        if (_datas != null)
        {
            _datas.Clear();
        }
        else
        {
            _datas = new List<DeepLinkData>();
        }
    }

#region UI
    public DialogBuilder CreateDetectedDeepLinkDialog()
    {
        DialogBuilder tmpDialogBuilder = new DialogBuilder();

        tmpDialogBuilder.SetMessage(Locale.t(LABEL_NORMAL));

        return tmpDialogBuilder;
    }

    public DialogBuilder CreateDeepLinkSuccessDialog(Action onComplete)
    {
        DialogBuilder tmpDialogBuilder = new DialogBuilder();

        tmpDialogBuilder.SetMessage(Locale.t(LABEL_SUCCESS));
        tmpDialogBuilder.AddButton(
            Locale.t("LABEL_OK"),
            onComplete);

        return tmpDialogBuilder;
    }

    /// <summary>
    /// Only 1001 re-arms the last record. For example, errorCode 1001 builds the LABEL_FAIL1
    /// message with 1001 filled in and sets the flag. 1002 and 1003 have fixed messages, and any
    /// other code reuses the LABEL_FAIL1 message with its own number but leaves the flag alone.
    /// </summary>
    public DialogBuilder CreateDeepLinkFailDialog(int errorCode, Action onComplete)
    {
        string tmpMessage = "Error";

        switch (errorCode)
        {
            case 1001:
                tmpMessage = Locale.t(LABEL_FAIL1, "@errorCode", errorCode);
                GetInstance().LastDataCallBackFail();

                break;
            case 1002:
                tmpMessage = Locale.t(LABEL_FAIL2);
                break;
            case 1003:
                tmpMessage = Locale.t(LABEL_FAIL3);
                break;
            default:
                tmpMessage = Locale.t(LABEL_FAIL1, "@errorCode", errorCode);
                break;
        }

        DialogBuilder tmpDialogBuilder = new DialogBuilder();

        tmpDialogBuilder.SetMessage(tmpMessage);
        tmpDialogBuilder.AddButton(
            Locale.t("LABEL_OK"),
            onComplete);

        return tmpDialogBuilder;
    }
#endregion
}

[Serializable]
public class Redeem_DL
{
    private DeepLinkData _deepLinkData;
    /// <summary>
    /// Holds the query values in ATTRIBUTES order, so Campaign, Channel and Redeem read indexes 0,
    /// 1 and 2; a key that is missing leaves its entry null.
    /// </summary>
    private string[] _data;

    private static string[] ATTRIBUTES = new string[] {
        "campaign",
        "channel",
        "redeem"
    };

    private Redeem_DL() { }

    /// <summary>
    /// Always returns the parsed object. success is true only when both campaign and redeem are
    /// non-empty; channel may be missing.
    /// </summary>
    public static Redeem_DL Create(DeepLinkData data, out bool success)
    {
        Redeem_DL tmpRedeem = new Redeem_DL();
        tmpRedeem.Init(data);

        //Check Info
        if ((string.IsNullOrEmpty(tmpRedeem.Campaign))
            || (string.IsNullOrEmpty(tmpRedeem.Redeem)))
        {
            success = false;
        }
        else
        {
            success = true;
        }

        return tmpRedeem;
    }

#region Getter & Setter
    public DeepLinkData DeepLink {
        get
        {
            return _deepLinkData;
        }
    }
    public string[] Data {
        get
        {
            return _data;
        }
    }

    public string Campaign {
        get
        {
            return _data[0];
        }
    }
    public string Channel {
        get
        {
            return _data[1];
        }
    }
    public string Redeem {
        get
        {
            //redeem code
            return _data[2];
        }
    }
#endregion

    private void Init(DeepLinkData data)
    {
        int tmpAttributesCount = ATTRIBUTES.Length;

        _deepLinkData = data;

        _data = new string[tmpAttributesCount];

        char[] tmpSplit = { '&' };
        // Example: Query "?Campaign=c1&redeem=AB&x" drops the '?' and splits into "Campaign=c1",
        // "redeem=AB" and "x". "x" has no '=' and is skipped, and keys are lowercased before
        // matching, so _data becomes {"c1", null, "AB"}.
        string tmpQuery = _deepLinkData.Query.Length > 0 ? _deepLinkData.Query.Substring(1) : string.Empty;
        string[] tmpStrings = tmpQuery.Split(tmpSplit);

        tmpSplit = new char[] { '=' };

        foreach (var item in tmpStrings)
        {
            string[] tmpKeyValue = item.Split(tmpSplit);
            if (tmpKeyValue.Length < 2)
            {
                continue;
            }
            for (int typeIndex = 0; typeIndex < tmpAttributesCount; typeIndex++)
            {
                // Unknown keys are ignored and a repeated key overwrites the earlier value. For
                // "a=b=c" only "b", the text between the first two '=' signs, is kept.
                if (tmpKeyValue[0].ToLower().Equals(ATTRIBUTES[typeIndex]))
                {
                    _data[typeIndex] = tmpKeyValue[1];
                    break;
                }
            }

        }
    }
}
