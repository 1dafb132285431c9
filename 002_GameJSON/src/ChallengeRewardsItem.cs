/// <summary>
/// One reward of a stage's challenge: what it gives (type, value, amount), after how many
/// completed challenge floors, and whether it was claimed. rewardId is the server's reward id as
/// text (as the claim states name it).
/// </summary>
public class ChallengeRewardsItem
{
	public string rewardId = string.Empty;
	public int type;
	public string typeValue = string.Empty;
	public int amount;
	public int requireCompleteCount;
	public bool claimed;

	public ChallengeRewardsItem(GameJSON.ChallengeRewardItem item)
	{
		if (item == null)
		{
			return;
		}
		rewardId = item.id.ToString();
		type = item.type;
		typeValue = item.typeValue ?? string.Empty;
		amount = item.amount;
		requireCompleteCount = item.requireCompleteCount;
	}
}
