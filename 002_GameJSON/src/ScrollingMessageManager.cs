/*
 * Keeps a singleton list of scrolling messages and cycles through them, skipping messages that are
 * read or outside their time window. Read state is kept both in each message's isRead flag and in
 * a history of up to ten message hashes. The history is saved to player prefs as a '|'-joined
 * string and loaded when the instance is first created. GetNextAvailableMessage advances from the
 * current message, SetCurrentMessageAsRead marks it and saves the history, and AddMessage skips
 * hashes already in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScrollingMessageManager {
    private static ScrollingMessageManager _instance = null;

    private List<ScrollingMessageData> _messages;
    private ScrollingMessageData _currentMessage;
    private List<string> _readMessageHashes;

    private ScrollingMessageManager() { }

    internal void Init()
    {
        _messages = new List<ScrollingMessageData>(2);
		_readMessageHashes = new List<string> (2);
        Setup();
    }

    /// <summary>
    /// Creates the instance on first call, which also loads the saved read history.
    /// </summary>
    public static ScrollingMessageManager GetInstance()
    {
        if (_instance != null) {
            return _instance;
        }
        _instance = new ScrollingMessageManager();
        _instance.Init();
        return _instance;
    }

    public void Setup()
    {
        LoadData();
    }

    public void LoadData()
    {
		_readMessageHashes.Clear ();
		// The saved value holds '|'-separated hashes, and an empty value leaves the history empty.
		string newssaveString = IMPlayerPrefManager.GetString("ScrollingMessageRead", string.Empty);
		if (!string.IsNullOrEmpty(newssaveString)) {
			string[] newssaveStrings = newssaveString.Split ('|');
			if (newssaveStrings != null && newssaveStrings.Length > 0) {
				for (int i = 0; i < newssaveStrings.Length; i++) {
					string hash = newssaveStrings [i];
					_readMessageHashes.Add (hash);
				}
			}
		}
    }

    public void SaveData()
    {
		// An empty history is written as an empty string, which LoadData reads back as no hashes.
		if (_readMessageHashes.Count > 0) {
			string[] cacheStrings = _readMessageHashes.ToArray();
			string cacheString = string.Join("|", cacheStrings);
			IMPlayerPrefManager.SetString("ScrollingMessageRead", cacheString);
		} else {
			IMPlayerPrefManager.SetString("ScrollingMessageRead", string.Empty);
		}
    }

	// 紀錄最近讀過的幾個新聞公告
	private void AddReadMessageHistory(ScrollingMessageData msg) {
		// The history keeps insertion order and drops the oldest entry past ten, so at most ten
		// hashes persist.
		string hash = msg.ToHash ();
		if(!_readMessageHashes.Contains(hash)) {
			_readMessageHashes.Add (hash);
		}
		if (_readMessageHashes.Count > 10) {
			_readMessageHashes.RemoveAt (0);
		}
	}

	// 是否已讀過
	private bool MessageIsRead(ScrollingMessageData msg) {
		// A null message counts as read. A hash found in the history sets isRead, but this call
		// still returns false; only later calls see the flag and return true.
		if (msg == null) {
			return true;
		}
		if (msg.isRead) {
			return true;
		}
		if (_readMessageHashes.Contains (msg.ToHash ())) {
			msg.isRead = true;
		}
		return false;
	}

    public void ClearAllMessages()
    {
        _messages.Clear();
    }

    public void AddMessage(string message, int startTimestamp, int endTimestamp, int viewIndex, string url)
    {
        ScrollingMessageData newMessage = new ScrollingMessageData(message, startTimestamp, endTimestamp, viewIndex, url);
        // A message with the same hash as one already listed is not added again.
        ScrollingMessageData savedMessage = GetMessageWithHash(newMessage.ToHash());
        if (savedMessage == null && !MessageIsRead(newMessage)) {
            _messages.Add(newMessage);
        }
    }

    public ScrollingMessageData GetMessageWithHash(string hash)
    {
        foreach (ScrollingMessageData msg in _messages) {
            if (msg.ToHash().Equals(hash)) {
                return msg;
            }
        }
        return null;
    }

	// 是否過時
	private bool _IsOutOfTime(ScrollingMessageData msg) {
		bool ret = false;
		// A message counts as out of time from its start backwards (a start equal to now included)
		// and from its end onward, so it shows only when start < now < end.
		if (DateTime.Compare (Common.getDateTime (msg.startTime), Common.UtcNow) >= 0) {
			ret = true;
		} else if (DateTime.Compare (Common.getDateTime (msg.endTime), Common.UtcNow) <= 0) {
			ret = true;
		}
		return ret;
	}

	private int GetMessageIndex(ScrollingMessageData msg) {
		if (msg == null) {
			return -1;
		}
		for (int i = 0; i < _messages.Count; i++) {
			ScrollingMessageData data = _messages [i];
			if (data == msg) {
				return i;
			}
		}
		return -1;
	}
		
    public ScrollingMessageData GetNextAvailableMessage(bool ignoreIsRead = false)
    {
		// The index is -1 when there is no current message, so the search then starts at index 0.
		int currentMessageIndex = GetMessageIndex (_currentMessage);

        if (_messages.Count > 0) {
			int nextMessageIndex = (currentMessageIndex+1) % _messages.Count;
			ScrollingMessageData nextShowMessage = _messages[nextMessageIndex];

            bool foundNext = false;
            int count = 0;
			// Tries each message at most once, wrapping from the one after the current: with three
			// messages and current index 2, it checks 0, 1, 2 in that order.
			while (!foundNext && count < _messages.Count) {
				count++;

				nextShowMessage = _messages[nextMessageIndex];
				// 過濾已讀
				if (!ignoreIsRead && MessageIsRead(nextShowMessage)) {
					nextMessageIndex = (nextMessageIndex + 1) % _messages.Count;
					continue;
				}
				// 過濾過時的
				if (_IsOutOfTime (nextShowMessage)) {
					nextMessageIndex = (nextMessageIndex + 1) % _messages.Count;
					continue;
				}

				foundNext = true;
            }

			if (foundNext) {
				_currentMessage = nextShowMessage;
				return _currentMessage;
			}
        }

		// When none qualifies, the previous message is returned again unless it counts as read, in
		// which case null is returned.
		if (MessageIsRead(_currentMessage)) {
			_currentMessage = null;
		}
		return _currentMessage;
    }

	public void SetCurrentMessageAsRead(){
		// The flag, the history entry and the save go together so that the read state survives a
		// restart.
		if (_currentMessage != null) {
			_currentMessage.isRead = true;
			AddReadMessageHistory (_currentMessage);
			SaveData ();
		}
	}

	public bool HasNewMessage(bool ignoreIsRead)
	{
		for (int i=0; i<_messages.Count; i++) {
			// With ignoreIsRead only the time window matters; otherwise the message must also be
			// unread.
			if (ignoreIsRead) {
				if (!_IsOutOfTime (_messages [i])) {
					return true;
				}
			} else {
				if (!MessageIsRead (_messages [i]) && !_IsOutOfTime (_messages [i])) {
					return true;
				}
			}
		}
		return false;
	}

}
