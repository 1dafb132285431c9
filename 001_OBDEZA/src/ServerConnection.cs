/// <summary>Used internally in PUN to identify the current server type the client is connected or connecting to.</summary>
public enum ServerConnection
{
	/// <summary>Currently used Master Server for matchmaking and player management.</summary>
	MasterServer,
	/// <summary>Currently used Game Server for room actions.</summary>
	GameServer,
	/// <summary>Currently used Name Server for connect and region management.</summary>
	NameServer
}
