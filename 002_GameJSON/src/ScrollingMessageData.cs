/// <summary>
/// Holds one scheduled scrolling message: its text, start and end timestamps, view index and url
/// are fixed by the constructor, and only the read flag changes. ToHash combines the text and both
/// timestamps, so messages that differ in any of these get different keys.
/// </summary>
[System.Serializable]
public class ScrollingMessageData
{
    string _messageContent;
    int _startTimestamp;
    int _endTimestamp;
    bool _isRead;
    int _viewIndex;
    string _url;
    System.Collections.Generic.List<string> _messages;

    #region CTOR
    
    public ScrollingMessageData(string message, int startTime, int endTime, int viewIndex, string url)
    {
        _messageContent = message;
        _startTimestamp = startTime;
        _endTimestamp = endTime;
        _isRead = false;
        _viewIndex = viewIndex;
        _url = url;
    }

    #endregion

    #region public API
    public string message { get { return _messageContent; } }
    public int startTime { get { return _startTimestamp; } }
    public int endTime { get { return _endTimestamp; } }
    public int viewIndex { get { return _viewIndex; } }
    public string url { get { return _url; } }

    int currIndex;
    
    public bool isRead { get { return _isRead; } set { _isRead = value; } }
    public string GetNextLine()
    {
        // Advances before reading, so the first call returns entry 1; with 3 lines, calls return
        // 1, 2, 0, 1.
        currIndex = (currIndex + 1) % _messages.Count;
        var str  = _messages[currIndex];
        return str;
    }
    
    public string ToHash()
    {
        return Crypto.MD5(message + startTime + endTime);
    }
    #endregion
}
