/*
 * Fills one scroll-menu row from a Guild held in data: its name, level and a tinted member count.
 * The emblem icon is built on the first init and reused on later inits.
 */
using UnityEngine;

public class ScrollMenuOptionGuild : ScrollMenuOption
{
	public TextContent guildName_TC;
	public TextContent guildRank_TC;
	public TextContent guildLeader_TC;
	public TextContent guildMemberCount_TC;

	private EmblemIcon emblemIcon;
	protected override void _Init()
	{
		Guild guild = data as Guild;

		_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_F;

		this.guildName_TC.Text = guild.name;
		this.guildRank_TC.Text = Locale.t( "LABEL_18_1", new object[]{ "@num", guild.level } );
		this.guildLeader_TC.Text = string.Empty;
		// Shows totalMembers/maxMember, such as 12/30, tinted with RGBA 255,255,150,255.
		guildMemberCount_TC.Text = Common.ColorText( Locale.t( "LABEL_243", new object[]{ "@num", guild.totalMembers + "/" + guild.maxMember } ), 255, 255, 150, 255 );

		// Reusing the icon keeps a second one from being attached to the panel.
		if( emblemIcon == null )
		{
			emblemIcon = EmblemIcon.Create( guild.emblem, null ).SetType( EmblemIcon.Type.FLAG );
			_panel.SetIcon( emblemIcon.gameObject );
		}
		else
			emblemIcon.Init( guild.emblem );
	}
	void OnDestroy()
	{
	}
}
