using System;
using System.Collections.Generic;

/// <summary>
/// The guild chat connection: its events as Game attaches to them (connected, not available,
/// disconnected, and each message that arrives), whether it is online and who is, and sending.
/// ResetEvents drops every handler, so that handlers attached again are not stacked.
/// The chat is an IRC channel of the guild ("#guild<id>", the member's nick "u<uid>") on the
/// server the IRC_SERVER setting names; this class is the connection's listener (iIrc). A line
/// on the channel is "sender|type|extra|text" (extra URL-escaped); the server does not send a
/// member's own line back, so a sent message also comes through onMessage here.
/// </summary>
public class ChatManager : iIrc
{
	/// <summary>
	/// What a chat line is: a member's own text (NORMAL), a shared game event, a guild event,
	/// the guild announcement, or an online notice.
	/// </summary>
	public enum MessageType
	{
		NORMAL = 0,
		ANNOUNCEMENT,
		ONLINE_ALERT,
		// shared game events
		NEW_CARD,
		SHARE_CARD,
		HELPER_WANTS,
		LEVEL_UP,
		STAGE_CLEAR,
		EXTRA_CLEAR,
		ELITE_CLEAR,
		CARD_LV_CD_MAX,
		SHARE_TEAM,
		SHARE_UID,
		SHARE_MP_PERSONAL_INFO,
		SHARE_MP_ROOM,
		EXTRA_CLEAR_WITH_ACHIEVEMENT,
		HARD_CLEAR_WITH_ACHIEVEMENT,
		STAGE_CLEAR_WITH_ALL_ACHIEVEMENT,
		FLOOR_COMPLETE_SEND_MESSAGE_TO_GUILD,
		PVE_CLEAR,
		ZERO_RETRY,
		SHARE_USER_INFO,
		SHARE_QUESTION,
		UNLIMITED_LOOP_FLOOR_COMPLETE,
		FLOOR_RANK,
		KILL_MONSTER_GAIN_SCORE,
		// guild events
		DONATE_COIN,
		FINISH_MISSION,
		GUILD_LEVEL_UP,
		GUILD_MISSION_COMPLETE,
		MEMBER_JOIN,
		MEMBER_LEAVE,
		A_PRESIDENT_ASSIGN,
		A_PRESIDENT_RETIRE,
		LEADER_PURCHASED_STAGE,
		LEADER_RENT_HELPER,
		GUILD_NAME_CHANGE,
	}

	// The most recent messages kept for a chat screen opened later.
	public const int MAX_HISTORY = 100;

	public static Action onConnected;
	public static Action onChatNotAvailable;
	public static Action onDisconnected;
	public static Action<IncomingMessage> onMessage;

	private static bool _isOnline;
	private static readonly List<string> _onlineUids = new List<string>();
	private static readonly List<IncomingMessage> _history = new List<IncomingMessage>();
	private static readonly iIrc _listener = new ChatManager();
	private static readonly Irc.IrcClient _client = _NewClient();

	private static Irc.IrcClient _NewClient()
	{
		Irc.IrcClient client = new Irc.IrcClient();
		client.onConnected += _listener.OnConnected;
		client.onMessage += _listener.OnMessage;
		client.onPm += _listener.OnPm;
		client.onDisconnected += _listener.OnDisconnected;
		client.onNames += nicks => { foreach (string nick in nicks) _Online(nick); };
		client.onJoin += _Online;
		client.onLeave += nick => _onlineUids.Remove(nick.Substring(1));
		return client;
	}

	private static void _Online(string nick)
	{
		string uid = nick.Substring(1);
		if (!_onlineUids.Contains(uid))
		{
			_onlineUids.Add(uid);
		}
	}

	public static void ResetEvents()
	{
		onConnected = null;
		onChatNotAvailable = null;
		onDisconnected = null;
		onMessage = null;
	}

	public static bool isOnline
	{
		get { return _isOnline; }
	}

	/// <summary>
	/// The uids (as text) of the guild members online in the chat.
	/// </summary>
	public static List<string> onlineUids
	{
		get { return _onlineUids; }
	}

	public static IList<IncomingMessage> history
	{
		get { return _history.AsReadOnly(); }
	}

	private static string _selfUid
	{
		get
		{
			return Game.runtimeData != null && Game.runtimeData.user != null ? Game.runtimeData.user.uid.ToString() : string.Empty;
		}
	}

	/// <summary>
	/// Joins the guild's channel now (onConnected follows once joined). Without a guild, or
	/// without a server to reach, the chat is not available.
	/// </summary>
	public static void InstantConnect()
	{
		if (_isOnline)
		{
			return;
		}
		string uid = _selfUid;
		string address = Environment.GetEnvironmentVariable(Irc.LocalIrcServer.AddressVariable) ?? string.Empty;
		int colon = address.LastIndexOf(':');
		int port;
		if (string.IsNullOrEmpty(uid) || Game.runtimeData.user.guild == null || colon < 0 || !int.TryParse(address.Substring(colon + 1), out port)
			|| !_client.Connect(address.Substring(0, colon), port, "u" + uid, "#guild" + Game.runtimeData.user.guild.guildId))
		{
			if (onChatNotAvailable != null)
			{
				onChatNotAvailable();
			}
		}
	}

	public static void InstantDisconnect()
	{
		if (!_isOnline)
		{
			return;
		}
		_client.Disconnect();
		_listener.OnDisconnected();
	}

	/// <summary>
	/// Sends a line of this type to the guild; content is its text (a shared room, floor or
	/// other object in its string form) and extra any additional field. Nothing is sent offline.
	/// </summary>
	public static void SendIrcMessage(MessageType type, object content, string extra = "")
	{
		if (!_isOnline)
		{
			return;
		}
		IncomingMessage message = new IncomingMessage();
		message.type = type;
		message.sender = _selfUid;
		message.text = content != null ? content.ToString() : string.Empty;
		message.extra = extra ?? string.Empty;
		message.time = DateTime.Now;
		_client.SendMessage(message.sender + "|" + (int)type + "|" + Uri.EscapeDataString(message.extra) + "|" + message.text.Replace("\n", " ").Replace("\r", " "));
		Receive(message);
	}

	/// <summary>
	/// A message arrived on the channel: kept in the history and handed to onMessage.
	/// </summary>
	public static void Receive(IncomingMessage message)
	{
		if (message == null)
		{
			return;
		}
		_history.Add(message);
		if (_history.Count > MAX_HISTORY)
		{
			_history.RemoveAt(0);
		}
		if (!string.IsNullOrEmpty(message.sender) && !_onlineUids.Contains(message.sender))
		{
			_onlineUids.Add(message.sender);
		}
		if (onMessage != null)
		{
			onMessage(message);
		}
	}

	// ------------------------------------------------------------------------------------------
	// iIrc: the connection's events

	void iIrc.OnConnected(string host, int port, string nick, string channel)
	{
		_isOnline = true;
		_Online(nick);
		if (onConnected != null)
		{
			onConnected();
		}
	}

	void iIrc.OnDisconnected()
	{
		_isOnline = false;
		_onlineUids.Clear();
		if (onDisconnected != null)
		{
			onDisconnected();
		}
	}

	/// <summary>
	/// A line of the channel, "sender|type|extra|text"; a line in another form is a member's text.
	/// </summary>
	void iIrc.OnMessage(string line, bool buffering)
	{
		string[] fields = line.Split(new[] { '|' }, 4);
		int type;
		IncomingMessage message = new IncomingMessage();
		if (fields.Length == 4 && int.TryParse(fields[1], out type))
		{
			message.sender = fields[0];
			message.type = (MessageType)type;
			message.extra = Uri.UnescapeDataString(fields[2]);
			message.text = fields[3];
		}
		else
		{
			message.text = line;
		}
		message.time = DateTime.Now;
		message.isBufferMessage = buffering;
		Receive(message);
	}

	void iIrc.OnPm(string user, string message)
	{
		_listener.OnMessage(message, false);
	}

	public class BaseMessage
	{
		/// <summary>
		/// The kinds of line by who wrote them: USER is a member's own text.
		/// </summary>
		public static class Type
		{
			public const MessageType USER = MessageType.NORMAL;
		}

		public MessageType type = MessageType.NORMAL;
		// The sender's uid as text.
		public string sender = string.Empty;
		public string text = string.Empty;
		public string extra = string.Empty;
		public DateTime time;
		// A message replayed from the server's buffer on connecting (not pushed again).
		public bool isBufferMessage;

		public string dateTimeString
		{
			get { return time.ToString("yyyy/MM/dd HH:mm"); }
		}
	}

	/// <summary>
	/// A message received from the chat channel.
	/// </summary>
	public class IncomingMessage : BaseMessage
	{
	}
}
