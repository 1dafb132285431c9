/// <summary>
/// A helper in a helper list (arena, guild warfare, party mode, the world map): the helper's
/// leader card, name and level; friends and guild members on their own panel colours.
/// </summary>
public class ScrollMenuOptionHelper : ScrollMenuOption
{
	public class Content
	{
		public Helper helper;
		public SortType sortType;
		public View.ViewType viewType;

		public Content(Helper helper, SortType sortType = SortType.NONE, View.ViewType viewType = View.ViewType.NORMAL)
		{
			this.helper = helper;
			this.sortType = sortType;
			this.viewType = viewType;
		}
	}

	public TextContent name_TC;
	public TextContent level_TC;

	private GridViewDataCardIcon _cardIcon;

	protected override void _Init()
	{
		Content content = data as Content;
		if (content == null || content.helper == null)
		{
			return;
		}
		Helper helper = content.helper;
		if (name_TC != null)
		{
			name_TC.Text = helper.name;
		}
		if (level_TC != null)
		{
			level_TC.Text = Locale.t("LABEL_18_1", "@num", helper.level.ToString());
		}
		if (_panel != null)
		{
			_panel.panelType = helper.isFriend ? ScrollMenuOptionPanel.PanelType.TYPE_C
				: (helper.guild != null && helper.guild.isSameGuild ? ScrollMenuOptionPanel.PanelType.TYPE_F : ScrollMenuOptionPanel.PanelType.TYPE_A);
		}
		ScrollMenuOptionIcons.SetCardIcon(_panel, ref _cardIcon, helper.helperCard);
	}
}
