using System;
using System.Collections.Generic;

/// <summary>
/// A reward as the client shows and claims it: what kind (rewardType), which thing or how much
/// (rewardValue) and how many (rewardQuantity). Built empty and filled by the caller, or from the
/// server's GameJSON.Reward.
/// </summary>
public partial class Reward {
	public string rewardId = string.Empty;
	public TOS.RewardType rewardType;
	public int rewardValue;
	public int rewardQuantity = 1;

	public Reward() {
	}

	// rewardValue comes as a string; one that is not a number gives 0.
	public Reward(GameJSON.Reward json) {
		this.rewardId = json.rewardId ?? string.Empty;
		this.rewardType = (TOS.RewardType)json.rewardType;
		int.TryParse(json.rewardValue, out this.rewardValue);
		this.rewardQuantity = json.rewardQuantity;
		ParseMore(json);
	}
}
