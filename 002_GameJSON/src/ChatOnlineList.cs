/*
 * Scroll list for the online view built from its own message-box prefab. Each box it creates is
 * registered through CollectMessageBox, and the scroll bar is shortened for this layout.
 */
using UnityEngine;

public class ChatOnlineList : ScrollMessageList
{
	public static ResourcesManager.PrefabLoader.ID prefabID = ResourcesManager.PrefabLoader.ID.MessageBox_Online_Prefab;
	public static MessageBox_Base messageBoxInstance;
	public static readonly int MESSAGE_BUFFER = 500;

	public static MessageBox_Base GetMessageBoxInstance()
	{
		if (messageBoxInstance == null)
		{
			messageBoxInstance = ResourcesManager.PrefabLoader.Load<MessageBox_Base>(prefabID);
			messageBoxInstance.transform.parent = null;
			messageBoxInstance.transform.localPosition = new Vector3(10000, 10000, 20000);
			messageBoxInstance.gameObject.name = "MessageBox_Online(For height checking)";
		}

		return messageBoxInstance;
	}

    protected override MessageBox_Base CreateMessageBox()
    {
        // Boxes are named with the current message count, which tells them apart in the hierarchy.
        MessageBox_Base messageBox = ResourcesManager.PrefabLoader.Load<MessageBox_Base>(prefabID);
        messageBox.gameObject.name = "MessageBox_Online " + messages.Count;
        CollectMessageBox(messageBox);
        return messageBox;
    }

	protected override void ModifyScrollBar()
	{
		// Sets the scroll bar's height scale to 96% rather than multiplying it, so repeat calls
		// give the same result.
		scrollBar.gameObject.transform.localScale = new Vector3(1.0f,0.96f,1.0f);
	}
}
