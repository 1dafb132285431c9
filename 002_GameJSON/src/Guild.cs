using System.Collections.Generic;

/// <summary>
/// A guild as the game keeps it (the user's guild, runtimeData.guildList), built from the
/// server's GameJSON.Guild. Whether it is the signed-in user's guild is in 002_GameJSON/pending/Guild.Game.cs.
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
	}
}
