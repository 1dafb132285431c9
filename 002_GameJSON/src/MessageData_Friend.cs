using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line of the friend chat: the mail it shows, and small named values for its box.
/// </summary>
public class MessageData_Friend : MessageData_Base
{
	public Mail data;
	public Dictionary<string, int> extraInfo = new Dictionary<string, int>();

	public MessageData_Friend(Mail data, float height, Vector3 pos, Dictionary<string, int> extraInfo)
	{
		this.data = data;
		this.height = height;
		this.pos = pos;
		if (extraInfo != null)
		{
			this.extraInfo = new Dictionary<string, int>(extraInfo);
		}
	}
}
