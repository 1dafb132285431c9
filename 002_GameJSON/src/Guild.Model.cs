using System;
using System.Collections.Generic;

/// <summary>
/// The rest of a guild: its name, texts, emblem, level and experience (the level's settings give
/// the member cap, the bonuses, the item cap and the helper rents), members by uid, coins, the
/// helper it lends, join requests, the warfare times, and the red rewards (packets the leader sends
/// and members claim).
/// </summary>
public partial class Guild {
	// A member's rank in the guild, as the server numbers it.
	public enum AccessLevel {
		MEMBER = 0,
		SUB_LEADER = 1,
		LEADER = 2,
	}

	// One way to rent a helper with guild coins: for how long, at what cost.
	public class HelperRentOption {
		public int purchaseType;
		public int rentHours;
		public int cost;

		public HelperRentOption() {
		}
	}

	public partial class GuildLevelSettings {
		public int level;
		// Total experience to reach the level.
		public int exp;
		public int maxMember;
		public int maxItemAmount;
		// Bonuses (percent) members get.
		public int userCoinBonus;
		public int userExpBonus;
		public int userMergeBonus;
		// Helpers the guild can rent per day.
		public int rentHelperMax;
	}

	public string name = string.Empty;
	public string announcement = string.Empty;
	// The announcement fixed on top (set by the leader); shown before the plain one.
	public string fixAnnouncement = string.Empty;
	public string description = string.Empty;
	public GuildEmblem emblem = new GuildEmblem();
	public int level = 1;
	// Total experience of the guild.
	public int exp;
	public int coins;
	public Dictionary<int, Helper> members = new Dictionary<int, Helper>();
	// Members on the server's count (the member list may not be loaded).
	public int totalMembers;
	public int newRequest;
	public int totalRequest;
	// Score the member earned for the guild outside its root events.
	public int nonRootScore;
	public int rentHelperCount;
	public List<HelperRentOption> helperRentOptions = new List<HelperRentOption>();
	public Card helperCard;
	public Rune helperRune;
	public int warfareStartTime = -1;
	public int warfareEndTime = -1;
	// The warfare user group the guild fights in (-1: none).
	public int warfareVUserGroup = -1;
	public GameJSON.GuildRedRewardInfo redReward;
	// Red rewards the user has claimed in the current period.
	public int redRewardCount;

	GuildLevelSettings settings {
		get {
			GuildLevelSettings s;
			Dictionary<int, GuildLevelSettings> table = Game.database.guildLevelSettings;
			return table != null && table.TryGetValue(level, out s) ? s : null;
		}
	}

	GuildLevelSettings nextSettings {
		get {
			GuildLevelSettings s;
			Dictionary<int, GuildLevelSettings> table = Game.database.guildLevelSettings;
			return table != null && table.TryGetValue(level + 1, out s) ? s : null;
		}
	}

	public int maxMember {
		get {
			return settings != null ? settings.maxMember : 0;
		}
	}

	public int maxItemAmount {
		get {
			return settings != null ? settings.maxItemAmount : 0;
		}
	}

	public int userCoinBonus {
		get {
			return settings != null ? settings.userCoinBonus : 0;
		}
	}

	public int userExpBonus {
		get {
			return settings != null ? settings.userExpBonus : 0;
		}
	}

	public int userMergeBonus {
		get {
			return settings != null ? settings.userMergeBonus : 0;
		}
	}

	public int rentHelperMax {
		get {
			return settings != null ? settings.rentHelperMax : 0;
		}
	}

	// Experience to reach the next level (the current level's own at the top).
	public int maxExp {
		get {
			if (nextSettings != null) {
				return nextSettings.exp;
			}
			return settings != null ? settings.exp : exp;
		}
	}

	public bool isMaxLevel {
		get {
			return nextSettings == null;
		}
	}

	// Members loaded, else the server's count.
	public int memberCount {
		get {
			return members.Count > 0 ? members.Count : totalMembers;
		}
	}

	public Helper GetMember(int uid) {
		Helper member;
		return members.TryGetValue(uid, out member) ? member : null;
	}

	// The signed-in user leads the guild or sits on its committee.
	public bool isUserInLeadership {
		get {
			if (Game.runtimeData.user == null) {
				return false;
			}
			int uid = Game.runtimeData.user.uid;
			return uid == leaderUid || committeeUids.Contains(uid) || (powerCommitteeUids != null && powerCommitteeUids.Contains(uid));
		}
	}

	// The fixed announcement, then the plain one.
	public string displayAnnouncement {
		get {
			if (string.IsNullOrEmpty(fixAnnouncement)) {
				return announcement;
			}
			if (string.IsNullOrEmpty(announcement)) {
				return fixAnnouncement;
			}
			return fixAnnouncement + "\n" + announcement;
		}
	}

	// What the guild list's info dialog shows: description, level and members.
	public string guildInfo {
		get {
			return name + "\n" + Locale.t("LABEL_243", new object[] { "@num", memberCount + "/" + maxMember }) + "\n" + description;
		}
	}

	// ---- red rewards ----

	int RedRewardTotal() {
		int total = 0;
		if (redReward != null && redReward.rewardList != null) {
			foreach (GameJSON.GuildRedReward r in redReward.rewardList) {
				total += r.totalCount;
			}
		}
		return total;
	}

	// Packets the leader can still send.
	public int RedRewardRemain() {
		int remain = 0;
		if (redReward != null && redReward.rewardList != null) {
			foreach (GameJSON.GuildRedReward r in redReward.rewardList) {
				remain += r.remain;
			}
		}
		return remain;
	}

	public int RedRewardCount() {
		return RedRewardTotal() - RedRewardRemain();
	}

	public int TotalRedRewardCount() {
		return RedRewardTotal();
	}

	// The leader can send while packets remain before sendRedRewardEndTime.
	public bool CanSendReward() {
		return redReward != null && RedRewardRemain() > 0 && Common.getTimeStamp() < redReward.sendRedRewardEndTime;
	}

	// Members can claim inside the reward period.
	public bool CanClaimRedReward() {
		if (redReward == null) {
			return false;
		}
		int now = Common.getTimeStamp();
		return now >= redReward.startTime && now < redReward.endTime;
	}

	public int CanClaimRedRewardCount() {
		return redReward != null ? Math.Max(0, redReward.canClaimCount - redRewardCount) : 0;
	}
}
