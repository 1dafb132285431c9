/// <summary>
/// The part of Guild that reads the signed-in user (Game.runtimeData).
/// </summary>
public partial class Guild {
	/// <summary>
	/// This is the signed-in user's guild.
	/// </summary>
	public bool isSameGuild {
		get {
			return Game.runtimeData.user != null && Game.runtimeData.user.guildId == this.guildId;
		}
	}
}
