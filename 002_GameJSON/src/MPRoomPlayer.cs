/// <summary>
/// A player in a multiplayer room, as passed to the room listeners (IMPWaitingRoomListener).
/// </summary>
public partial class MPRoomPlayer
{
}
