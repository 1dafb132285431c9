/*
 * Turns an array of return-reward entries into four parallel lists that share the same index, and
 * reports the return check-in state from runtime data. A null array gives empty lists, and
 * rewardValues starts at 0 for every entry.
 */
using System.Collections.Generic;

public class UserReturnRewardManager
{
	public List< TOS.RewardType > rewards;
	public List< int > rewardAmounts;
	public List< string > rewardTitles;
	public List< int > rewardValues;

	public UserReturnRewardManager(GameJSON.UserReturnRewardData[] listData)
	{
		this.rewards = new List<TOS.RewardType>();
		this.rewardAmounts = new List<int>();
		this.rewardTitles = new List<string>();
		this.rewardValues = new List<int>();

		if(listData != null)
		{
			foreach(GameJSON.UserReturnRewardData rewardData in listData)
			{
				this.rewards.Add((TOS.RewardType)rewardData.type);
				this.rewardAmounts.Add(MParser.ParseToInt(ref rewardData.value, 0));
				this.rewardTitles.Add(rewardData.title);
				this.rewardValues.Add(0);
			}
		}
	}

	public bool IsUserReturning()
	{
		// Example: check-in 3 with a max of 7 counts as returning, while a check-in of 0, or 8
		// with a max of 7, does not.
		return CheckinCount > 0 && MaxCheckin >= CheckinCount;
	}

	public int MaxCheckin
	{
		get
		{
			return Game.runtimeData.returnRewardCheckinMax;
		}
	}

	public int CheckinCount
	{
		get
		{
			return Game.runtimeData.returnRewardCheckin;
		}
	}
}
