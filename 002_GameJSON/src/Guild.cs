/// <summary>
/// A guild as the game keeps it (the user's guild, runtimeData.guildList).
/// </summary>
public class Guild {
	/// <summary>
	/// The settings of one guild level (database.guildLevelSettings, keyed by level).
	/// </summary>
	public class GuildLevelSettings {
	}

	/// <summary>
	/// Set for the shared world guild, which has no member list or mail contacts of its own.
	/// </summary>
	public bool isWorldGuild;

	public int guildId;
}
