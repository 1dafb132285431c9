/*
 * Decides, for each chat message type, whether an event may be shared to Facebook (open graph or
 * feed) or posted to guild chat, whether a confirmation dialog is needed, and whether guild chat
 * shows it when the chat filter is on. Init fills a dictionary from a fixed table of flags, and
 * each row becomes a SocialSharingProperty. Every query looks the type up there and combines its
 * flags with global switches such as tutorial mode and config toggles. GetInstance builds the
 * single shared controller, runs Init before returning it and registers it with MainController.
 * Types missing from the table count as having no channels.
 */
using System;
using System.Collections.Generic;

public class SocialSharingController : IManager
{
	/// <summary>
	/// Bit flags, so one value can hold several channels. Each test masks with &amp; and checks for
	/// a result above zero, which works because every value is positive.
	/// </summary>
	public enum Channel
	{
		None				= 0,
		FB_OpenGraph		= 1 << 0,
		FB_Feed				= 1 << 1,
		Guild_Chat			= 1 << 2
	}

	/// <summary>
	/// Keyed by message type and filled only by Init. Lookups treat a missing key as not shareable,
	/// with no auto post and no dialog.
	/// </summary>
	private Dictionary<ChatManager.MessageType, SocialSharingProperty> _properties;

	private static SocialSharingController _instance = null; 

	#region Instance memory management 
	public SocialSharingController() {
	}

	/// <summary>
	/// Init must run before any query touches _properties, so the first call builds, initialises
	/// and registers the controller before handing it out. Later calls return the cached one.
	/// </summary>
	public static SocialSharingController GetInstance() {
		if (_instance != null)	{
			return _instance;
		}
		
		_instance = new SocialSharingController();
		_instance.Init();
		MainController.GetInstance().AddLogic(_instance);
		return _instance;
	} 
	
	/// <summary>
	/// Only clears the cached reference. The next GetInstance creates a new controller, runs Init
	/// and registers that one with MainController as well.
	/// </summary>
	public static void ReleaseInstance() {
		_instance = null;
	}
	#endregion

	#region IManager member functions 
	public Type ClassType()
	{
		return GetType();
	}
	
	public void SaveAllToDisk()
	{
	}
	
	public void LoadAllFromDisk()
	{
	}
	
	public void MUpdate(float deltaTime)
	{
	}

	public MainController.Flag GetFlag()
	{
		return MainController.Flag.kFlag_None;
	}

	public void Init()
	{
		// A new dictionary is made on each call, so running Init again rebuilds the table instead
		// of failing on keys that Dictionary.Add already holds.
		_properties = new Dictionary<ChatManager.MessageType, SocialSharingProperty>();

		//	MessageType	FB(openGraph, feed)		GuildChat	AutoPost	CanFilter
		AddProperty(ChatManager.MessageType.NEW_CARD,							false,	true,	true,	false,	true);
		AddProperty(ChatManager.MessageType.SHARE_CARD,							false,	true,	true,	false,	false);
		AddProperty(ChatManager.MessageType.HELPER_WANTS,						false,	false,	true,	false,	false);
		AddProperty(ChatManager.MessageType.LEVEL_UP,							false,	false,	true,	false,	true);
		AddProperty(ChatManager.MessageType.GUILD_LEVEL_UP,						false,	false,	true,	false,	false);
		AddProperty(ChatManager.MessageType.GUILD_MISSION_COMPLETE,				false,	false,	true,	false,	true);

		AddProperty(ChatManager.MessageType.STAGE_CLEAR,						false,	true,	true,	true,	true);	// AutoPost
		AddProperty(ChatManager.MessageType.EXTRA_CLEAR,						false,	false,	true,	false,	true);
		AddProperty(ChatManager.MessageType.ELITE_CLEAR,						false,	false,	true,	false,	true);
		AddProperty(ChatManager.MessageType.DONATE_COIN,						false,	false,	true,	false,	false);

		AddProperty(ChatManager.MessageType.CARD_LV_CD_MAX,						false,	false,	true,	true,	true);	// AutoPost

		AddProperty(ChatManager.MessageType.SHARE_TEAM,							false,	false,	true,	false,	true);
		AddProperty(ChatManager.MessageType.SHARE_UID,							false,	true,	false,	false,	true);

		AddProperty(ChatManager.MessageType.SHARE_MP_PERSONAL_INFO,				false,	false,	true,	false,	false);

		AddProperty(ChatManager.MessageType.EXTRA_CLEAR_WITH_ACHIEVEMENT,		false,	false,	true,	true,	true);	// AutoPost
		AddProperty(ChatManager.MessageType.HARD_CLEAR_WITH_ACHIEVEMENT,		false,	false,	true,	true,	true);	// AutoPost
		AddProperty(ChatManager.MessageType.STAGE_CLEAR_WITH_ALL_ACHIEVEMENT,	false,	false,	true,	true,	true);	// AutoPost
		AddProperty(ChatManager.MessageType.FLOOR_COMPLETE_SEND_MESSAGE_TO_GUILD,false,	false,	true,	true,	true);	// AutoPost

		AddProperty(ChatManager.MessageType.FINISH_MISSION,						false,	false,	true,	false,	false);

		AddProperty(ChatManager.MessageType.PVE_CLEAR,							false,	false,	true,	false,	true);

		AddProperty(ChatManager.MessageType.ZERO_RETRY,							false,	true,	false,	false,	false);	// FB only

		AddProperty(ChatManager.MessageType.SHARE_USER_INFO,					false,	false,	true,	false,	false);	

		// This row and the next have every flag false. They are registered, but every share check
		// returns false for them, and with the chat filter on guild chat hides them because
		// CanFilterInChannel reports true for a channel the type lacks.
		AddProperty(ChatManager.MessageType.SHARE_QUESTION,						false,	false,	false,	false,	false);	

		AddProperty(ChatManager.MessageType.UNLIMITED_LOOP_FLOOR_COMPLETE,		false,	false,	false,	false,	false);

		AddProperty(ChatManager.MessageType.FLOOR_RANK,							false,	true,	false,	false,	false);	// FB only

		AddProperty(ChatManager.MessageType.KILL_MONSTER_GAIN_SCORE,			false,	true,	false,	false,	false);	// FB only

		AddProperty(ChatManager.MessageType.MEMBER_JOIN,						false,	false,	true,	true,	true);
		AddProperty(ChatManager.MessageType.MEMBER_LEAVE,						false,	false,	true,	true,	true);
		AddProperty(ChatManager.MessageType.A_PRESIDENT_ASSIGN,					false,	false,	true,	true,	true);
		AddProperty(ChatManager.MessageType.A_PRESIDENT_RETIRE,					false,	false,	true,	true,	true);
		AddProperty(ChatManager.MessageType.LEADER_RENT_HELPER,					false,	false,	true,	true,	true);
		AddProperty(ChatManager.MessageType.LEADER_PURCHASED_STAGE,				false,	false,	true,	true,	true);
		// Guild chat is allowed and canFilter is false, so this message stays visible in guild
		// chat even when the chat filter is on.
		AddProperty(ChatManager.MessageType.GUILD_NAME_CHANGE,					false,	false,	true,	true,	false);

    }
	#endregion

	private void Start()
	{
	}
	#region member functions 
	/// <summary>
	/// Dictionary.Add throws on a key already present, so each message type may appear only once in
	/// Init's table.
	/// </summary>
	private void AddProperty(ChatManager.MessageType type, bool fbOpenGraph, bool fbFeed, bool guildChat, bool autoPost, bool canFilter)
	{
		SocialSharingProperty property = new SocialSharingProperty(type, fbOpenGraph, fbFeed, guildChat, autoPost, canFilter);
		_properties.Add(type, property);
	}

	/// <summary>
	/// Turns a missing type into Channel.None, so the share checks below return false instead of
	/// throwing on the dictionary indexer.
	/// </summary>
	private Channel GetSharingChannels(ChatManager.MessageType type)
	{
		if (_properties.ContainsKey(type))
		{
			return _properties[type].channels;
		}
		
		return Channel.None;
	}

	/// <summary>
	/// No row in Init sets the open graph column, so with this table the flag test below never
	/// passes.
	/// </summary>
	public bool CanShareToFacebookByOpenGraph(ChatManager.MessageType type)
	{
		// Tutorial mode blocks Facebook sharing before any flag is read.
		if (Game.tutorialMode)
			return false;
		
		Channel channels = GetSharingChannels(type);
		// 檢查該 message type 是否允許 publish open graph
		if ((channels & Channel.FB_OpenGraph) > 0 
			&& Core.Config.enableOpenGraph && Game.Config.socialFeedOn)
		{
			return true;
		}
		
		return false;
	}

	public bool CanShareToFacebookByFeed(ChatManager.MessageType type)
	{
		if (Game.tutorialMode)
			return false;
		
		Channel channels = GetSharingChannels(type);
		// 檢查該 message type 是否允許 publish feed
		if ((channels & Channel.FB_Feed) > 0
			&& Core.Config.enableFeedPublishing && Game.Config.socialFeedOn)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Unlike the share checks, this ignores tutorial mode and whether open graph is enabled for
	/// the type. It only combines the row's autoPost flag with the config switch. Example:
	/// STAGE_CLEAR has autoPost true, so the answer follows Core.Config.enableAutoOpenGraph.
	/// </summary>
	public bool CanAutoPostToFacebookOpenGraph(ChatManager.MessageType type)
	{
		if (_properties.ContainsKey(type))
		{
			// 檢查該 message type 是否不需要跳出詢問框，直接自動 publish open graph 到 facebook
			return _properties[type].autoPostToFB && Core.Config.enableAutoOpenGraph;
		}
		
		return false;
	}

	/// <summary>
	/// Returns false only when the type is known, the chat filter is on and the row allows
	/// filtering in guild chat. Example: SHARE_UID has no guild chat channel, so CanFilterInChannel
	/// reports true and the message is hidden while filtering. GUILD_NAME_CHANGE has canFilter
	/// false and stays visible, and an unknown type is always shown.
	/// </summary>
	public bool CanDisplayInGuildChat(ChatManager.MessageType type)
	{
		if (_properties.ContainsKey(type)
			&& Game.Config.chatFilterOn
			&& _properties[type].CanFilterInChannel(Channel.Guild_Chat))
		{
			return false;
		}
		
		return true;
	}

	public bool CanShareToFacebook(ChatManager.MessageType type)
	{
		return this.CanShareToFacebookByOpenGraph(type) || this.CanShareToFacebookByFeed(type);
	}

	public bool CanShareToGuildChatRoom(ChatManager.MessageType type)
	{
		// The null check must come first because the next test reads user.isGuildMember and
		// user.guild.
		if (Game.runtimeData.user == null)
			return false;
		
		// Members of the world guild are treated like non-members and cannot share here.
		if (!Game.runtimeData.user.isGuildMember
			|| Game.runtimeData.user.guild.isWorldGuild)
			return false;
		
		if (Game.tutorialMode)
			return false;
		
		Channel channels = GetSharingChannels(type);
		// 檢查該 message type 是否允許傳到 guild chat
		if ((channels & Channel.Guild_Chat) > 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True when any one channel is allowed. The Facebook checks run first and, when they pass,
	/// skip the guild chat checks.
	/// </summary>
	public bool CanShare(ChatManager.MessageType type)
	{
		return this.CanShareToFacebook(type) || this.CanShareToGuildChatRoom (type);
	}
	
	//	有 FB feed 時都需要跳出詢問框
	//	或 有 FB Open Graph 但 不允許自動 publish 時也需要跳出詢問框
	public bool ShouldShowDialog(ChatManager.MessageType type)
	{
		// Delegates to the row, and unknown types show no dialog. Example: STAGE_CLEAR has the
		// feed flag, so a dialog is shown, while MEMBER_JOIN has no Facebook channel and shows
		// none.
		if (_properties.ContainsKey(type))
		{
			return _properties[type].ShouldShowDialog();
		}
		
		return false;
	}
	#endregion
}
