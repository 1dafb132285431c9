using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A guild chat line (or an online-list entry): the chat message, and for shares of the same kind
/// merged into one line, the messages merged in (extraInfo_Datas). extraInfo holds small named
/// values for the box (such as "isOnline").
/// </summary>
public class MessageData : MessageData_Base
{
	public ChatManager.BaseMessage baseMessage;
	public List<MessageData> extraInfo_Datas = new List<MessageData>();
	public Dictionary<string, int> extraInfo = new Dictionary<string, int>();

	public MessageData(ChatManager.BaseMessage baseMessage)
		: this(baseMessage, 0f, Vector3.zero)
	{
	}

	public MessageData(ChatManager.BaseMessage baseMessage, float height, Vector3 pos)
	{
		this.baseMessage = baseMessage;
		this.height = height;
		this.pos = pos;
	}

	public MessageData(ChatManager.BaseMessage baseMessage, float height, Vector3 pos, List<MessageData> extraInfo_Datas)
		: this(baseMessage, height, pos)
	{
		if (extraInfo_Datas != null)
		{
			this.extraInfo_Datas = new List<MessageData>(extraInfo_Datas);
		}
	}

	/// <summary>
	/// A copy (its merged messages and values copied too).
	/// </summary>
	public MessageData(MessageData other)
		: this(other.baseMessage, other.height, other.pos, other.extraInfo_Datas)
	{
		extraInfo = new Dictionary<string, int>(other.extraInfo);
	}
}
