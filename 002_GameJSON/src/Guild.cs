using System.Collections.Generic;

/// <summary>
/// A guild as the game keeps it (the user's guild, runtimeData.guildList), built from the
/// server's GameJSON.Guild. Whether it is the signed-in user's guild is in Guild.Game.cs.
/// </summary>
public partial class Guild {
	/// <summary>
	/// The settings of one guild level (database.guildLevelSettings, keyed by level).
	/// </summary>
	public partial class GuildLevelSettings {
	}

	/// <summary>
	/// Set for the shared world guild, which has no member list or mail contacts of its own.
	/// </summary>
	public bool isWorldGuild;

	public int guildId;
	public int leaderUid;
	public int creatorUid;
	public List<int> committeeUids = new List<int>();
	// null while the server has sent no power committee.
	public List<int> powerCommitteeUids;
	// When the signed-in user joined (timestamp).
	public int joinTime;
	public int totalRequests;

	public Guild(GameJSON.Guild data) {
		this.guildId = data.guildId;
		this.totalRequests = data.totalRequests;
		this.isWorldGuild = data.isWorldGuild;
		this.warfareStartTime = data.warfareStartTime;
		this.warfareEndTime = data.warfareEndTime;
		this.name = data.name ?? string.Empty;
		this.level = data.level;
		this.exp = data.exp;
		this.coins = data.coins;
		this.totalMembers = data.totalMembers;
		this.announcement = data.announcement ?? string.Empty;
		this.fixAnnouncement = data.fixAnnouncement ?? string.Empty;
		this.description = data.description ?? string.Empty;
		this.leaderUid = data.leaderUid;
		this.creatorUid = data.creatorUid;
		if (data.committeeUids != null) this.committeeUids = new List<int>(data.committeeUids);
		if (data.powerCommitteeUids != null) this.powerCommitteeUids = new List<int>(data.powerCommitteeUids);
		this.joinTime = data.joinTime;
		this.redReward = data.redReward;
		this.redRewardCount = data.redRewardCount;
		// the server's guild carries no members: those listed of the same guild (guild/member/list) stay
		if (Game.runtimeData != null && Game.runtimeData.user != null && Game.runtimeData.user.guild != null
			&& Game.runtimeData.user.guild.guildId == data.guildId) this.members = Game.runtimeData.user.guild.members;
	}
}
