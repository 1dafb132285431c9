/*
 * Renders one chat conversation row from a Conversation's target user: panel type, name, card
 * icon, last message with its time, and a new-message badge. The card icon is taken from a shared
 * pool on the first init and re-inited on each later init. OnDestroy hands it back to the pool.
 */
using System;
using UnityEngine;

public class ScrollMenuOptionConversation : ScrollMenuOption
{
	public TextContent name_TC;
	public TextContent lastMessage_TC;
	public TextContent lastMessageTime_TC;
	public GameObject concave_GO;
	public GameObject newMessageBadge_GO;
	
	[HideInInspector] private GridViewDataCardIcon _cardIcon;
	
	protected override void _Init ()
	{
		var conversation = data as Conversation;
		_SetPanel (conversation.targetUser);
		_SetName (conversation.targetUser);
		_SetIcon (conversation.targetUser);
		_SetLastMessage (conversation);
		
		newMessageBadge_GO.SetActive (conversation.haveNewMessage);
	}
	
	private void _SetName (Helper helper)
	{
		// Stopping any running text toggle first keeps it from overwriting the name set below.
		PresetAnimation.TextToggle.Stop(name_TC, string.Empty);
		
		if (helper.isGM)
		{
			// GM names get a fixed RGB 255, 255, 128 tint; all other names use the plain text
			// setter.
			name_TC.SetColorText(helper.name, 255, 255, 128, 255);	
		}
		else
		{
			name_TC.Text = helper.name;		
		}
	}
	
	private void _SetPanel (Helper helper)
	{
		// The checks run in priority order, so a GM who is also a friend still gets TYPE_B. A real
		// buddy takes precedence over a friend, and a friend over a same-guild member.
		if (helper.isGM)
		{
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;
		}
		else if (helper.isRealBuddy)
		{
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_G;
		}
		else if (helper.isFriend)
		{
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
		}
		else if (helper.isSameGuild)
		{
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_F;
		}
		else
		{
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
		}
	}
	
	private void _SetLastMessage (Conversation conversation)
	{
		if ( !conversation.haveLastMessage )
		{
			lastMessage_TC.Text = string.Empty;
			lastMessageTime_TC.Text = string.Empty;
			concave_GO.SetActive(false);
			// Without a last message the name sits at y 0; with one it moves up to 18, above the
			// message line.
			name_TC.localPositionY = 0;
		}
		else
		{
			lastMessage_TC.Text = conversation.lastMessage;
			lastMessageTime_TC.Text = Locale.dateDiff (conversation.lastMessageTime, new DateTime ());
			concave_GO.SetActive(true);
			name_TC.localPositionY = 18.0f;
		}
	}
	
	private void _SetIcon (Helper user)
	{
		if ( !_cardIcon )
		{
			_cardIcon = ResourcesManager.CachedCardIconManager.GetIcon ();
			// Pool setup runs only once per row; later inits only build a new DataCardIcon for the
			// same icon.
			_cardIcon.CleanTap ();
			_cardIcon.passThrough = true;
			_cardIcon.enableHover = false;
			
			_panel.SetIcon( _cardIcon.gameObject );
		}
		
		// These flags are cleared on the helper's own card before it is wrapped, and the init
		// action makes the icon's bottom text show the level.
		user.helperCard.showBookmark = false;
		user.helperCard.showSticky   = false;
		
		var dataCardIcon = new DataCardIcon (user.helperCard);
		dataCardIcon.SetInitAction ((DataCardIcon _data, GridViewDataCardIcon prefab) =>
		{
			prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
		});
		_cardIcon.Init( dataCardIcon );
	}
	
	private void OnDestroy ()
	{
		if ( _cardIcon )
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon( _cardIcon );
		}
	}
}
