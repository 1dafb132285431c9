/*
 * Provides a hidden singleton component and static events that report login results to
 * subscribers. On first use, GetInstance creates a hidden, non-editable GameObject carrying the
 * component. LoginSuccess and LoginFailed turn incoming strings into event calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TencentManager : MonoBehaviour
{
    private static TencentManager _instance = null;

    public static event Action<TencentConnect.LoginType, Dictionary<string, string>> onLoginSuccess;
    public static event Action<string> onLoginFail;

    public static TencentManager GetInstance()
    {
        if (_instance != null)
        {
            return _instance;
        }

        GameObject obj = new GameObject("TencentManager");
        obj.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
        _instance = obj.AddComponent<TencentManager>();

        return _instance;
    }

    public static void ResetEvents()
    {
        onLoginSuccess = null;
        onLoginFail = null;
    }

    public void LoginSuccess(string message)
    {
        Debug.Log("TencentManager.LoginSuccess");
        // The message needs at least three '|'-separated fields: login type, uid and token. For
        // example, "1|u|t" parses field 0 to the type whose value is 1.
        string[] splits = message.Split(new char[] { '|' });
        Dictionary<string, string> result = new Dictionary<string, string>() {
            { "uid", splits[1] },
            { "token", splits[2] },
            { "secret", string.Empty },
            { "name", string.Empty }
        };
        if (onLoginSuccess != null)
        {
            // Enum.Parse accepts either a member name or a numeric string for field 0.
            onLoginSuccess((TencentConnect.LoginType)Enum.Parse(typeof(TencentConnect.LoginType), splits[0]), result);
        }
    }

    public void LoginFailed(string error)
    {
        if (onLoginFail != null)
        {
            onLoginFail(error);
        }
    }
}
