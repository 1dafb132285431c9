using System;
using System.Collections.Generic;
using TOS;

/// <summary>
/// The rest of a reward: its texts, when it was claimed or runs out, whether it can still be
/// claimed, the monsters it gives or lets the user choose from, its category (e.g. a multiplay
/// reward with its requirement), the line describing it, and its cut scene (nothing is drawn here:
/// the cut scene ends at once and calls back).
/// </summary>
public partial class Reward {
	// Monster ids of the soul stones by size (filled from the game's data where soul stones are known).
	public static List<int> millionsoulStoneID = new List<int>();
	public static List<int> thoudsandsoulStoneID = new List<int>();
	public static List<int> mediumsoulStoneID = new List<int>();
	public static List<int> smallsoulStoneID = new List<int>();

	public string title = string.Empty;
	public string message = string.Empty;
	public string category = string.Empty;
	public string categoryValue = string.Empty;
	public bool claimed;
	public bool expired;
	public bool claimEnable = true;
	// When claimed (timestamp; 0 not yet).
	public int claimedTime;
	// When it runs out (UTC); hasExpireTime false: never.
	public bool hasExpireTime;
	public DateTime expireTime = DateTime.MaxValue;
	public List<int> monsterIds = new List<int>();
	// The monsters to choose one of, and for a choose-one lucky draw the groups to choose from.
	public List<int> chooseOneMonster = new List<int>();
	public List<List<int>> chooseOneValues = new List<List<int>>();
	// The monsters it gives come as ingredients.
	public bool isIngredient;

	// The rest of the server's fields (the constructor reads the first ones).
	void ParseMore(GameJSON.Reward json) {
		this.title = json.title ?? string.Empty;
		this.message = json.extraValue ?? string.Empty;
		this.category = json.category ?? string.Empty;
		this.categoryValue = json.categoryValue ?? string.Empty;
		this.claimed = json.claimed != 0;
		this.expired = json.expired != 0;
		this.claimEnable = json.claimEnable;
		this.claimedTime = json.claimedTime;
		this.monsterIds = json.monsterIds != null ? new List<int>(json.monsterIds) : new List<int>();
		if (rewardType == RewardType.CHOOSE_ONE_LUCKYDRAW) {
			this.chooseOneValues = ParseGroups(json.extraValue);
		}
	}

	// "1,2,3|4,5" -> [[1,2,3],[4,5]]
	static List<List<int>> ParseGroups(string text) {
		List<List<int>> groups = new List<List<int>>();
		if (string.IsNullOrEmpty(text)) {
			return groups;
		}
		foreach (string part in text.Split('|')) {
			List<int> ids = new List<int>();
			foreach (string id in part.Split(',')) {
				int v;
				if (int.TryParse(id, out v)) {
					ids.Add(v);
				}
			}
			groups.Add(ids);
		}
		return groups;
	}

	// Not expired, and not past its expiry time (the history lists claimed rewards by it).
	public bool isAvailable {
		get {
			return !expired && (!hasExpireTime || expireTime > Common.UtcNow);
		}
	}

	/// <summary>
	/// The reward in one line: its title when it has one, else its kind, with the amount.
	/// </summary>
	public string GetDetailText() {
		string what = string.IsNullOrEmpty(title) ? Locale.t("REWARD_TYPE_" + (int)rewardType) : title;
		return rewardQuantity > 1 ? what + " x" + rewardQuantity : what;
	}

	/// <summary>
	/// Plays the reward's cut scene (nothing is drawn here, so it ends at once) and then calls back.
	/// </summary>
	public void CreateCutScene(Action onComplete, bool showTitle = true, bool showMessage = true) {
		if (onComplete != null) {
			onComplete();
		}
	}
}
