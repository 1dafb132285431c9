using System;

/// <summary>
/// One thing the player may share (a card, a clear, a level, a guild event…): its message type
/// and content. SocialSharingController decides where that type may go. Sharing to the guild chat
/// sends the content through ChatManager; Facebook is an outside platform that is not reached from
/// here, so a share there only completes. A type that asks the player first shows the selection
/// dialog; the others are posted at once.
/// </summary>
public class SocialSharing
{
	public enum Platform
	{
		FACEBOOK,
		GUILD_CHAT_ROOM,
	}

	private readonly ChatManager.MessageType _type;
	private readonly object _content;

	public SocialSharing(ChatManager.MessageType type, object content)
	{
		_type = type;
		_content = content;
	}

	public ChatManager.MessageType type
	{
		get { return _type; }
	}

	public bool CanShareFacebook
	{
		get { return SocialSharingController.GetInstance().CanShareToFacebook(_type); }
	}

	public bool CanShareGuildChatRoom
	{
		get { return SocialSharingController.GetInstance().CanShareToGuildChatRoom(_type); }
	}

	/// <summary>
	/// Shares where the type may go: asks first when the type wants a dialog, else posts to the
	/// guild chat at once. onComplete runs when done (after the dialog closes when one is shown).
	/// dialogIndex places the dialog among others (0: at once).
	/// </summary>
	public void Share(Action onComplete = null, int dialogIndex = 0)
	{
		SocialSharingController controller = SocialSharingController.GetInstance();
		if (!controller.CanShare(_type))
		{
			_Run(onComplete);
			return;
		}
		if (controller.ShouldShowDialog(_type))
		{
			ShowSelectionDialog(onComplete);
			return;
		}
		if (CanShareGuildChatRoom)
		{
			_SendToGuildChat();
		}
		_Run(onComplete);
	}

	/// <summary>
	/// Shares to one platform; floorId names the floor a floor share is about.
	/// </summary>
	public void Share(Platform platform, Action onComplete, object extra = null, int floorId = 0)
	{
		if (platform == Platform.GUILD_CHAT_ROOM && CanShareGuildChatRoom)
		{
			_SendToGuildChat();
		}
		_Run(onComplete);
	}

	/// <summary>
	/// Offers each platform the type may go to, and a cancel button; each runs onComplete.
	/// </summary>
	public void ShowSelectionDialog(Action onComplete = null)
	{
		DialogBuilder dialog = new DialogBuilder();
		if (CanShareFacebook)
		{
			dialog.AddButton("Facebook", delegate { Share(Platform.FACEBOOK, onComplete); });
		}
		if (CanShareGuildChatRoom)
		{
			dialog.AddButton(Locale.t("LABEL_192"), delegate { Share(Platform.GUILD_CHAT_ROOM, onComplete); });
		}
		dialog.AddButton(Locale.t("LABEL_OK"), delegate { _Run(onComplete); });
		dialog.Show();
	}

	private void _SendToGuildChat()
	{
		if (SocialSharingController.GetInstance().CanDisplayInGuildChat(_type))
		{
			ChatManager.SendIrcMessage(_type, _content, string.Empty);
		}
	}

	private static void _Run(Action action)
	{
		if (action != null)
		{
			action();
		}
	}
}
