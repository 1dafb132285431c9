/*
 * Holds the scheme, host and query of a deep link, set once in the constructor and exposed
 * read-only; each construction logs a warning.
 */
using UnityEngine;

[System.Serializable]
public class DeepLinkData
{
    private string _scheme;
    private string _host;
    private string _query;

    public DeepLinkData(string s, string h, string q)
    {
        Watchdog.LogWarning("Will try create deep link data 4");
        _scheme = s;
        _host = h;
        _query = q;
    }

    public string Scheme
    {
        get
        {
            return _scheme;
        }
    }
    public string Host
    {
        get
        {
            return _host;
        }
    }
    public string Query
    {
        get
        {
            return _query;
        }
    }

    public override string ToString()
    {
        // The text shows the scheme and the query only; the host is left out.
        return "[DeepLinkData] Scheme: " + Scheme + ", Query: " + Query;
    }
}
