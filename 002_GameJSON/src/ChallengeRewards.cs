/*
 * Turns GameJSON challenge reward data into floor ids and reward items, swapping null or empty
 * input for empty arrays so later code can rely on Length. SetUserClaimChallengeReward reads the
 * user's two-field reward entries and sets each matching item's claimed flag.
 * GetChallengeRewardsForCompleteCount groups the items by requireCompleteCount on its first call
 * and serves every later call from that grouping.
 */
using System.Collections.Generic;

public class ChallengeRewards
{
	public int[] floorIds;
	public ChallengeRewardsItem [] rewardItems;

	/// <summary>
	/// Lookup from a required complete count to the items needing it; null until the first
	/// GetChallengeRewardsForCompleteCount call builds it.
	/// </summary>
	Dictionary<int, List<ChallengeRewardsItem>> rewardItemsAtCompleteCount;

	public ChallengeRewards (GameJSON.ChallengeRewards data)
	{
		if (data.challengeFloorIds == null || data.challengeFloorIds.Length <= 0)
		{
			floorIds = new int[]{};
		}
		else
		{
			floorIds = data.challengeFloorIds;
		}


		if (data.rewardItems == null || data.rewardItems.Length <= 0)
		{
			rewardItems = new ChallengeRewardsItem[]{};
		}
		else
		{
			rewardItems = new ChallengeRewardsItem[data.rewardItems.Length];
			for (int i = 0; i < rewardItems.Length; i++)
			{
				rewardItems[i]  = new ChallengeRewardsItem (data.rewardItems[i]);
			}				
		}
	}

	public bool hasRewardItem ()
	{
		// True only when there is at least one floor and at least one reward item.
		return floorIds.Length > 0 && rewardItems.Length > 0;
	}

	public void SetUserClaimChallengeReward (GameJSON.BaseJson jsonUserInfo) 
	{
		if (jsonUserInfo == null)
		{
			return;
		}

		if (jsonUserInfo.user == null)
		{
			return;
		}
		
		if (jsonUserInfo.user.userChallengeReward == null)
		{
			return;
		}

		string[] userChallengeReward = jsonUserInfo.user.userChallengeReward;

		for (int i = 0; i < userChallengeReward.Length; i++)
		{
			// Only entries with exactly two integer fields are used: reward id, then state. For
			// fields 5 and 1, every item whose rewardId parses to 5 is set to claimed; any state
			// other than 1 clears the flag.
			string[] splited = MParser.ParseToStringArray(ref userChallengeReward[i]);
			if (splited != null && splited.Length == 2)
			{
				int rewardId;
				int state;
				if (int.TryParse(splited[0], out rewardId) && int.TryParse(splited[1], out state))
				{
					for (int j = 0; j < rewardItems.Length; j++)
					{
						if (int.Parse(rewardItems[j].rewardId) == rewardId)
						{
							rewardItems[j].claimed = (state == 1);
						}
					}
				}

			}
		}

	}

	/// <summary>
	/// Gets the challenge rewards for complete count.
	/// </summary>
	/// <returns>The challenge rewards for complete count.</returns>
	/// <param name="completeCount">Complete count.</param>
	public List<ChallengeRewardsItem> GetChallengeRewardsForCompleteCount (int completeCount)
	{
		// The grouping is built once from the current rewardItems, so a later replacement of that
		// array is not seen here.
		if (rewardItemsAtCompleteCount == null)
		{
			rewardItemsAtCompleteCount = new Dictionary<int, List<ChallengeRewardsItem>>();

			for (int i = 0; i < rewardItems.Length; i++)
			{
				List<ChallengeRewardsItem> rewardsItems;
				if (rewardItemsAtCompleteCount.TryGetValue(rewardItems[i].requireCompleteCount, out rewardsItems))
				{
					rewardsItems.Add(rewardItems[i]);
					rewardItemsAtCompleteCount[rewardItems[i].requireCompleteCount] = rewardsItems;
				}
				else
				{
					rewardsItems = new List<ChallengeRewardsItem>();
					rewardsItems.Add(rewardItems[i]);
					rewardItemsAtCompleteCount.Add(rewardItems[i].requireCompleteCount, rewardsItems);
				}
			}

		}

		// No item requiring exactly this count gives null, not an empty list: with items requiring
		// 3, 3 and 5, a count of 3 returns two items and 4 returns null.
		if (rewardItemsAtCompleteCount.ContainsKey(completeCount))
		{
			return rewardItemsAtCompleteCount[completeCount];
		}
		else
		{
			return null;			
		}
	}
}
