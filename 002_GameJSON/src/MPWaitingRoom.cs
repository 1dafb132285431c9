/// <summary>
/// A multiplayer waiting room, as passed to the room listeners (IMPWaitingRoomListener).
/// </summary>
public partial class MPWaitingRoom
{
}
