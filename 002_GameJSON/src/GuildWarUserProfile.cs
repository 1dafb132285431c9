/// <summary>
/// The user's guild war state: the battle being fought, when the next stamina point comes back,
/// and when the battle list was last refreshed.
/// </summary>
public class GuildWarUserProfile : GuildWarProfile
{
	public GuildWarBattleInfo userBattleInfo;
	// Server time (seconds) of the next stamina recovery; 0 for none pending.
	public int nextRecoveryTime;
	// Server time (seconds) the battle list was last refreshed.
	public int lastRefreshListTime;

	/// <summary>
	/// Seconds until the next recovery (negative once it has passed).
	/// </summary>
	public int recoveryTimeLeft
	{
		get { return nextRecoveryTime - Common.getTimeStamp(); }
	}
}
