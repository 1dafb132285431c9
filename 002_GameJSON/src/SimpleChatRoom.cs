/*
 * Runs a simple chat panel. Each message is measured, positioned and appended to messageDatas, and
 * the whole list is then handed to chatList to redraw. Update polls the on-screen keyboard opened
 * by the input button and sends finished text through the lobby logic before showing it locally.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SimpleChatRoom : MonoBehaviour
{
	public SimpleChatList chatList;

	public List<MessageData_Simple> messageDatas = new List<MessageData_Simple>();

	public Button InputBtn;

	private string userName;

	private MultiPlayChatSenderType userType;

	private MPRoomPlayer player;

	private TouchScreenKeyboard keyboard;

	public Button wholeScreen;

	/// <summary>
	/// The given name and sender type are used by Send only while no player has been bound.
	/// </summary>
	public void Setup(string name, MultiPlayChatSenderType senderType)
	{
		userName = name;
		userType = senderType;
		InputBtn.onTap = delegate
		{
			_OpenKeyboard();
		};
		wholeScreen.gameObject.SetActive(false);
		wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x, wholeScreen.transform.localPosition.y, -3000f);
	}

	/// <summary>
	/// With a room player bound, Send uses the player's name and always labels the sender P1.
	/// </summary>
	public void Setup(MPRoomPlayer in_player)
	{
		player = in_player;
		InputBtn.onTap = delegate
		{
			_OpenKeyboard();
		};
		wholeScreen.gameObject.SetActive(false);
		wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x, wholeScreen.transform.localPosition.y, -3000f);
	}

	public void AddMessage(string sender, string text, MultiPlayChatSenderType senderType)
	{
		MessageData_Simple item = new MessageData_Simple(sender, text, senderType);
		// The box is set up only to measure the rendered text height, which is stored on the data
		// for layout.
		SimpleChatMessage component = (SimpleChatMessage)SimpleChatList.GetMessageBoxInstance();
		component.Setup(item, null);
		item.height = component.GetHeight();
		item.mpMode_ExtraHeight = 7.3f;
		// The position is computed before the new item is added, so the message lands after every
		// existing one, separated by the list gap.
		item.pos = new Vector3(0f, ScrollMessageList.GetLocalPosition(CastToMessageData_Base(messageDatas), SimpleChatList.gap, true), 0f);
		messageDatas.Add(item);
		// Passing isAtBottom keeps the view following new messages only if the reader was already
		// at the bottom.
		chatList.RefreshMessages(CastToMessageData_Base(messageDatas), chatList.isAtBottom(), ScrollMessageList.ChatRoomType.FRIEND);
		MultiPlay_Lobby_View_Data.AddMessageCache(item);
	}

	/// <summary>
	/// Shows the newest cached message without writing it back to the cache. Nothing happens when
	/// the cache returns null.
	/// </summary>
	public void AddMessage()
	{
		MessageData_Simple lastMessageCache = MultiPlay_Lobby_View_Data.getLastMessageCache();
		if (lastMessageCache != null)
		{
			SimpleChatMessage component = (SimpleChatMessage)SimpleChatList.GetMessageBoxInstance();
			component.Setup(lastMessageCache, null);
			lastMessageCache.height = component.GetHeight();
			lastMessageCache.mpMode_ExtraHeight = 7.3f;
			lastMessageCache.pos = new Vector3(0f, ScrollMessageList.GetLocalPosition(CastToMessageData_Base(messageDatas), SimpleChatList.gap, true), 0f);
			messageDatas.Add(lastMessageCache);
			chatList.RefreshMessages(CastToMessageData_Base(messageDatas), chatList.isAtBottom(), ScrollMessageList.ChatRoomType.FRIEND);
		}
	}

	public void AddMessage_GoToBottom(string sender, string text, MultiPlayChatSenderType senderType)
	{
		MessageData_Simple item = new MessageData_Simple(sender, text, senderType);
		SimpleChatMessage component = (SimpleChatMessage)SimpleChatList.GetMessageBoxInstance();
		component.Setup(item, null);
		item.height = component.GetHeight();
		item.mpMode_ExtraHeight = 7.3f;
		item.pos = new Vector3(0f, ScrollMessageList.GetLocalPosition(CastToMessageData_Base(messageDatas), SimpleChatList.gap, true), 0f);
		messageDatas.Add(item);
		chatList.RefreshMessages(CastToMessageData_Base(messageDatas), true, ScrollMessageList.ChatRoomType.FRIEND);
		MultiPlay_Lobby_View_Data.AddMessageCache(item);
	}

	public void AddMessageFromCache(MessageData_Simple msgData)
	{
		// A new data object is built from the cached fields, so the layout values set here go on
		// the copy and not on the cached entry.
		MessageData_Simple item = new MessageData_Simple(msgData.sender, msgData.text, msgData.senderType);
		SimpleChatMessage component = (SimpleChatMessage)SimpleChatList.GetMessageBoxInstance();
		component.Setup(item, null);
		item.height = component.GetHeight();
		item.mpMode_ExtraHeight = 7.3f;
		item.pos = new Vector3(0f, ScrollMessageList.GetLocalPosition(CastToMessageData_Base(messageDatas), SimpleChatList.gap, true), 0f);
		messageDatas.Add(item);
		chatList.RefreshMessages(CastToMessageData_Base(messageDatas), true, ScrollMessageList.ChatRoomType.FRIEND);
	}

	public static List<MessageData_Base> CastToMessageData_Base(List<MessageData_Simple> list)
	{
		return list.Cast<MessageData_Base>().ToList();
	}

	private void Update()
	{
		chatList.OnUpdate();
		if (keyboard != null)
		{
			string text = string.Empty;
			// Emoji and HTML are stripped every frame, but the text is only used once the keyboard
			// reports done.
			text = keyboard.text;
			text = Common.RegexReplaceEmoji(text);
			text = Common.RegexReplaceHTML(text);
			if (keyboard.done)
			{
				// Closing first clears the keyboard reference, so the next frame can't send the
				// same text again. Text left empty after stripping is dropped.
				_CloseKeyboard();
				if (text.Length > 0)
				{
					Send(text);
				}
			}
		}
	}

	private void _OpenKeyboard()
	{
		keyboard = TouchScreenKeyboard.Open(string.Empty);
	}

	private void _CloseKeyboard()
	{
		if (keyboard != null)
		{
			keyboard.active = false;
			keyboard = null;
		}
	}

	public void Send(string message)
	{
		MPLobbyLogic.GetInstance().SendChatMessage(message);
		if (player == null)
		{
			AddMessage_GoToBottom(userName, message, userType);
		}
		else
		{
			AddMessage_GoToBottom(player.name, message, MultiPlayChatSenderType.P1);
		}
	}

	public void CloseKeyboard()
	{
		_CloseKeyboard();
	}
}
