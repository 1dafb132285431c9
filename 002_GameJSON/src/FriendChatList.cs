/*
 * Friend chat scroll list with its own prefab, a 10-unit gap between boxes, a shared off-screen
 * box for height checking, and a scroll bar nudged right.
 */
using UnityEngine;

public class FriendChatList : ScrollMessageList
{
	public static ResourcesManager.PrefabLoader.ID prefabID = ResourcesManager.PrefabLoader.ID.MessageBox_Friend;
    public static MessageBox_Base messageBoxInstance;
    public static readonly int MESSAGE_BUFFER = 500;
	public static readonly float gap = 10f;

	/// <summary>
	/// Supplies the base class with this list's 10-unit spacing.
	/// </summary>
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
			messageBoxInstance.gameObject.name = "FriendChatMessageBox(For height checking)";
		}

		return messageBoxInstance;
	}

    protected override MessageBox_Base CreateMessageBox()
    {
        MessageBox_Base messageBox = ResourcesManager.PrefabLoader.Load<MessageBox_Base>(prefabID);
        // Each box is named with the current message count and registered through
        // CollectMessageBox.
        messageBox.gameObject.name = "FriendChatMessageBox " + messages.Count;
        CollectMessageBox(messageBox);
        return messageBox;
    }

	protected override void ModifyScrollBar()
	{
		// Adds to the position, so every call moves the bar another 10 units.
		scrollBar.gameObject.transform.localPosition += new Vector3(10, 0, 0);
	}
}
