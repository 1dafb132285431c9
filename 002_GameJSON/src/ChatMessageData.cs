/*
 * Wraps a received chat message, resolving its sender uid to a guild member. The lookup runs
 * lazily and the result is cached in _member. Name, colour and rank are derived from that lookup
 * and from whether the sender is the current user.
 */
using UnityEngine;
using System;

public class ChatMessageData
{
	int _uid;
	Helper _member;		// Guild Member
	string _time = string.Empty;
	string _message = string.Empty;

	public int uid
	{
		get { return _uid; }
		private set { _uid = value; }
	}
	public string name
	{
		get
		{
			// Anonymous is checked before isMe, so the user's own message shows the anonymous
			// label if their uid is not found in the guild.
			if (isAnonymous)
				return Locale.t("LABEL_387");

			if (isMe)
				return Game.runtimeData.user.name;

			return _member.name;
		}
	}

	public string colorName
	{
		get
		{
			// Real-buddy colouring takes priority over the other three colours.
			if (isRealBuddy)
				return Common.RealBuddyColorString(name);
			if (isAnonymous)
				return Common.ColorText(name, 60, 60, 60, 255);
			else if (isMe)
				return Common.ColorText(name, 0, 40, 60, 255);
			else
				return Common.ColorText(name, 30, 60, 0, 255);
		}
	}

	public string time
	{
		get { return _time; }
		private set { _time = value; }
	}

	public string message
	{
		get { return _message; }
		private set { _message = value; }
	}


	public bool isAnonymous  // True: Anonymous, False: Guild Member
	{
		get
		{
			// A uid of 0 is anonymous, and so is a uid whose guild lookup returns null. A failed
			// lookup is retried on every access because _member stays null.
			if (uid == 0)
				return true;

			if (_member == null)
				_member = Game.runtimeData.user.guild.GetMember(uid);

			if (_member != null)
				return false;
			else
				return true;
		}
	}

	public bool isRealBuddy
	{
		get
		{
	        if (uid == 0)
	            return false;

	        if (_member == null)
	            _member = Game.runtimeData.user.guild.GetMember(uid);

	        if (_member != null)
	            return _member.isRealBuddy;

	        return false;
		}
	}

	public bool isMe  // True: Me   False: Others
	{
		get
		{
			return uid == Game.runtimeData.user.uid;
		}
	}

	public int rank
	{
		get
		{
			if (isAnonymous)
				return 0;

			// Only reached when isAnonymous has set a non-null _member.
			return _member.level;
		}
	}


	public ChatMessageData(ChatManager.BaseMessage baseMessage)
	{
		// A sender that does not parse leaves _uid at 0, so the message is treated as anonymous.
		Int32.TryParse(baseMessage.sender, out _uid);

		_time = Common.GetChatTimeString(baseMessage.time);
		_message = baseMessage.text;
	}
}
