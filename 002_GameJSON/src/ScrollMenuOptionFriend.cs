/// <summary>
/// A friend in the friend lists: the friend's leader card, name and rank line (rank_TC).
/// </summary>
public class ScrollMenuOptionFriend : ScrollMenuOption
{
	public class Content
	{
		public Helper helper;
		public SortType sortType;

		public Content(Helper helper, SortType sortType = SortType.NONE)
		{
			this.helper = helper;
			this.sortType = sortType;
		}
	}

	public TextContent name_TC;
	public TextContent rank_TC;

	private GridViewDataCardIcon _cardIcon;

	/// <summary>
	/// Shows content at once (not through a list).
	/// </summary>
	public void Init(Content content, bool showNew)
	{
		_showNew = showNew;
		data = content;
		_Init();
	}

	protected override void _Init()
	{
		Content content = data as Content;
		if (content == null || content.helper == null)
		{
			return;
		}
		if (name_TC != null)
		{
			name_TC.Text = content.helper.name;
		}
		if (rank_TC != null)
		{
			rank_TC.Text = Locale.t("LABEL_18_1", "@num", content.helper.level.ToString());
		}
		ScrollMenuOptionIcons.SetCardIcon(_panel, ref _cardIcon, content.helper.helperCard);
	}
}
