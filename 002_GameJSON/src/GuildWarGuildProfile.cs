/// <summary>
/// The guild's guild war state: its messages and when the war closes.
/// </summary>
public class GuildWarGuildProfile : GuildWarProfile
{
	public string Message = string.Empty;
	public string EventMessage = string.Empty;
	// Server time (seconds) the war closes.
	public int warClosingTimestamp;
}
