/*
 * Supplies the boxes of a scrolling chat list. Each new box is loaded from the SimpleChatMessage
 * prefab, named after the current message count and handed to the base list; _gap gives the base a
 * spacing of 5. One extra static box is loaded on the first GetMessageBoxInstance call and reused
 * afterwards. It is unparented and moved far off screen.
 */
using UnityEngine;

/// <summary>
/// The multiplayer room's chat list (SimpleChatMessage boxes, 5 apart). One shared off-screen
/// box measures the lines' heights.
/// </summary>
public class SimpleChatList : ScrollMessageList
{
	public static ResourcesManager.PrefabLoader.ID prefabID = ResourcesManager.PrefabLoader.ID.SimpleChatMessage;
	public static MessageBox_Base messageBoxInstance;
	public static new readonly float gap = 5f;

	protected override float _gap
	{
		get { return gap; }
	}

	public static MessageBox_Base GetMessageBoxInstance()
	{
		if (messageBoxInstance == null)
		{
			messageBoxInstance = ResourcesManager.PrefabLoader.Load<MessageBox_Base>(prefabID);
			messageBoxInstance.transform.parent = null;
			messageBoxInstance.transform.localPosition = new Vector3(10000, 10000, 20000);
			messageBoxInstance.gameObject.name = "SimpleChatMessage(For height checking)";
		}
		return messageBoxInstance;
	}

	protected override MessageBox_Base CreateMessageBox()
	{
		MessageBox_Base messageBox = ResourcesManager.PrefabLoader.Load<MessageBox_Base>(prefabID);
		messageBox.gameObject.name = "SimpleChatMessage " + messages.Count;
		CollectMessageBox(messageBox);
		return messageBox;
	}
}
