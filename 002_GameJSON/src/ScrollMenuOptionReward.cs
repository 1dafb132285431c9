/// <summary>
/// A reward's row (the reward pages, and alone in the claim pop-up): its kind, value and quantity.
/// </summary>
public class ScrollMenuOptionReward : ScrollMenuOption
{
	public TextContent title_TC;
	public TextContent quantity_TC;

	public Reward reward
	{
		get { return data as Reward; }
	}

	/// <summary>
	/// Shows reward at once (not through a list); showNew marks it new.
	/// </summary>
	public void Init(Reward reward, bool showNew = false)
	{
		_showNew = showNew;
		data = reward;
		_Init();
	}

	protected override void _Init()
	{
		Reward item = reward;
		if (item == null)
		{
			return;
		}
		if (title_TC != null)
		{
			title_TC.Text = item.rewardType.ToString();
		}
		if (quantity_TC != null)
		{
			quantity_TC.Text = "x" + item.rewardQuantity;
		}
	}
}
