/// <summary>
/// Holds one message type's sharing settings. The constructor folds three channel booleans into a
/// Channel bit set and keeps the auto post and filter flags, and two methods derive the filtering
/// and dialog decisions from them.
/// </summary>
public class SocialSharingProperty
{
	#region data member 
	private ChatManager.MessageType			_messageType;
	private SocialSharingController.Channel	_channels;
	private bool							_autoPostToFB;
	private bool							_canFilterInChatRoom;

	#endregion

	#region constructor / destructor
	public SocialSharingProperty(ChatManager.MessageType type, bool fbOpenGraph, bool fbFeed, bool guildChat, bool autoPost, bool canFilter)
	{
		_messageType = type;
		// Starts from None so false arguments leave their bits clear. Each true argument adds one
		// flag: for example, fbFeed and guildChat give 2 | 4 = 6.
		_channels = SocialSharingController.Channel.None;

		// FB open graph
		_channels |= fbOpenGraph ? SocialSharingController.Channel.FB_OpenGraph : 0;

		// FB feed
		_channels |= fbFeed ? SocialSharingController.Channel.FB_Feed : 0;

		// Guild chat
		_channels |= guildChat ? SocialSharingController.Channel.Guild_Chat : 0;

		// FB auto post
		_autoPostToFB = autoPost;

		// FB filter mode
		_canFilterInChatRoom = canFilter;
	}

	#endregion
	
	#region properties 
	public ChatManager.MessageType messageType
	{
		get { return _messageType; }
		set { _messageType = value; }
	}
	
	public SocialSharingController.Channel channels
	{
		get { return _channels; }
		set { _channels = value; }
	}

	public bool autoPostToFB
	{
		get { return _autoPostToFB; }
		set { _autoPostToFB = value; }
	}

	#endregion

	#region member functions 

	/// <summary>
	/// A channel the type does not use counts as filterable, so callers hide the message. For guild
	/// chat the stored filter flag decides, and any other channel that is present returns false.
	/// </summary>
	public bool CanFilterInChannel(SocialSharingController.Channel channel)
	{
		if ((channel & _channels) == 0)
			return true;
		
		if (channel == SocialSharingController.Channel.Guild_Chat)
			return _canFilterInChatRoom;
		
		return false;
	}

	//			有 FB feed 或 有 FB Open Graph 但 不允許自動 publish 時都需要跳出詢問框
	public bool ShouldShowDialog()
	{
		// Feed always asks first, while open graph asks only when auto post is off. Example: open
		// graph with autoPost true returns false.
		if ((_channels & SocialSharingController.Channel.FB_Feed) > 0)
			return true;
					
		if ((_channels & SocialSharingController.Channel.FB_OpenGraph) > 0  
			&& !_autoPostToFB)
			return true;
		
		return false;
	}

	#endregion

}
