/*
 * Guild chat list that loads its message boxes from one prefab. It keeps a single detached box for
 * height checking and refreshes with the guild room type when messages arrive.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatMessageList : ScrollMessageList
{
	public static ResourcesManager.PrefabLoader.ID prefabID = ResourcesManager.PrefabLoader.ID.MessageBox_Prefab;
	public static MessageBox_Base messageBoxInstance;
	public static readonly int MESSAGE_BUFFER = 500;

	public static MessageBox_Base GetMessageBoxInstance()
	{
		if (messageBoxInstance == null)
		{
			messageBoxInstance = ResourcesManager.PrefabLoader.Load<MessageBox_Base>(prefabID);
			messageBoxInstance.transform.parent = null;
			// Kept far off-screen so the measuring box is never visible.
			messageBoxInstance.transform.localPosition = new Vector3(10000, 10000, 20000);
			messageBoxInstance.gameObject.name = "MessageBox(For height checking)";
		}

		return messageBoxInstance;
	}


	public void onMessage( List<MessageData_Base> msgDatas )
	{
		// isAtBottom is sampled before the refresh, so the list's scroll state before new messages
		// arrive is what gets passed.
		RefreshMessages( msgDatas, isAtBottom(), ScrollMessageList.ChatRoomType.GUILD );
	}
}
