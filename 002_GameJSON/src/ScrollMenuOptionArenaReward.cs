/// <summary>
/// A row of the arena season's rewards: the rank range it is for and its rewards.
/// </summary>
public class ScrollMenuOptionArenaReward : ScrollMenuOption
{
	public class Content
	{
		public GameJSON.ArenaReward reward;

		public Content(GameJSON.ArenaReward reward)
		{
			this.reward = reward;
		}
	}

	public TextContent rank_TC;
	public TextContent reward_TC;

	protected override void _Init()
	{
		Content content = data as Content;
		if (content == null || content.reward == null)
		{
			return;
		}
		GameJSON.ArenaReward reward = content.reward;
		if (rank_TC != null)
		{
			rank_TC.Text = ArenaManager.GetInstance().GetDanLevelTranslation(reward.rank);
		}
		if (reward_TC != null)
		{
			int count = reward.standardReward != null ? reward.standardReward.Length : 0;
			reward_TC.Text = count.ToString();
		}
	}
}
