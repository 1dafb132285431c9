/// <summary>
/// The reply codes the game's requests compare against. 1 is success for every request
/// (RespondChecker hands only codes it does not handle itself to the caller); the guild-war codes
/// are ones RespondChecker.Validate passes on to the caller (it handles -1, 0, 2-6, 8-11, 16, 17).
/// </summary>
public partial class RespondChecker {
	public const int RESULT_SUCCESS = 1;
	public const int SUCCESS = 1;

	/// <summary>
	/// The guild has no war mission (GetGuildWarMission): the caller empties its battle list.
	/// </summary>
	public const int ERROR_GUILD_WAR_MISSION_NOT_FOUND = 12;

	/// <summary>
	/// The war mission has not started yet; callers treat it like success.
	/// </summary>
	public const int ERROR_WARMISSION_NOT_STARTED = 13;
}
