/// <summary>
/// A guild member's row (also shown alone in the promote/retire confirmations): the member's
/// leader card, name and guild post.
/// </summary>
public class ScrollMenuOptionGuildMember : ScrollMenuOption
{
	public TextContent name_TC;
	public TextContent post_TC;

	private GridViewDataCardIcon _cardIcon;

	/// <summary>
	/// Shows member at once (not through a list).
	/// </summary>
	public void Init(Helper member, bool showNew)
	{
		_showNew = showNew;
		data = member;
		_Init();
	}

	protected override void _Init()
	{
		Helper helper = data as Helper;
		if (helper == null)
		{
			return;
		}
		if (name_TC != null)
		{
			name_TC.Text = helper.name;
		}
		if (post_TC != null)
		{
			post_TC.Text = helper.guildPositionName;
		}
		ScrollMenuOptionIcons.SetCardIcon(_panel, ref _cardIcon, helper.helperCard);
	}
}
