/// <summary>
/// A line of the multiplayer room chat: who sent it, the text, and whether a player or the
/// system wrote it. displayMessage is the line as shown ("sender: text", or the text alone for
/// the system).
/// </summary>
public class MessageData_Simple : MessageData_Base
{
	public string sender = string.Empty;
	public string text = string.Empty;
	public MultiPlayChatSenderType senderType;
	// Space the room chat leaves below each line.
	public float mpMode_ExtraHeight;

	public MessageData_Simple(string sender, string text, MultiPlayChatSenderType senderType)
	{
		this.sender = sender ?? string.Empty;
		this.text = text ?? string.Empty;
		this.senderType = senderType;
	}

	public string displayMessage
	{
		get
		{
			if (senderType == MultiPlayChatSenderType.System || string.IsNullOrEmpty(sender))
			{
				return text;
			}
			return sender + ": " + text;
		}
	}

	public override float extraHeight
	{
		get { return mpMode_ExtraHeight; }
	}
}
