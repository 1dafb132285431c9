/// <summary>
/// Who wrote a multiplayer room chat line: the local player, another player (P1), or the system.
/// </summary>
public enum MultiPlayChatSenderType
{
	Player,
	P1,
	System,
}
