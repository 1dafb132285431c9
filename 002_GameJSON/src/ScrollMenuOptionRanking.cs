/// <summary>
/// A row of a floor ranking: the player's rank, name and score, and the ranked team's leader card.
/// Subclasses lay out the boxes for their kind of ranking.
/// </summary>
public class ScrollMenuOptionRanking : ScrollMenuOption
{
	public class Content
	{
		public RankingFloor floor;
		public RankingRecord rankingRecord;
		public SortType sortType;

		public Content(RankingFloor floor, RankingRecord rankingRecord, SortType sortType = SortType.NONE)
		{
			this.floor = floor;
			this.rankingRecord = rankingRecord;
			this.sortType = sortType;
		}
	}

	public TextContent rank_TC;
	public TextContent name_TC;
	public TextContent score_TC;
	public TextContent maxAttack_TC;
	public tk2dSprite leftBox_Sprite;
	public tk2dSprite rightBox_Sprite;

	private GridViewDataCardIcon _cardIcon;

	protected override void _Init()
	{
		Content content = data as Content;
		if (content == null || content.rankingRecord == null)
		{
			return;
		}
		RankingRecord record = content.rankingRecord;
		if (rank_TC != null)
		{
			rank_TC.Text = record.rank.ToString();
		}
		if (name_TC != null && record.user != null)
		{
			name_TC.Text = record.user.name;
		}
		if (score_TC != null)
		{
			score_TC.Text = Common.number(record.score);
		}
	}

	protected void _SetIcon(Card card)
	{
		ScrollMenuOptionIcons.SetCardIcon(_panel, ref _cardIcon, card);
	}
}
