using System;

/// <summary>
/// The chat connection's events, as Game attaches to them: connected, not available,
/// disconnected, and each message that arrives. ResetEvents drops every handler, so that handlers
/// attached again are not stacked.
/// </summary>
public class ChatManager
{
	public static Action onConnected;
	public static Action onChatNotAvailable;
	public static Action onDisconnected;
	public static Action<IncomingMessage> onMessage;

	public static void ResetEvents()
	{
		onConnected = null;
		onChatNotAvailable = null;
		onDisconnected = null;
		onMessage = null;
	}

	public class BaseMessage
	{
		public string sender = string.Empty;
		public string text = string.Empty;
		public DateTime time;
		public bool isBufferMessage;
	}

	/// <summary>
	/// A message received from the chat server.
	/// </summary>
	public class IncomingMessage : BaseMessage
	{
	}
}
