/// <summary>
/// Internally used to decide which "Join" operation to call in case of using OpJoin.
/// </summary>
/// <remarks>Aside from the selected "Join" method, the parameters for the operation also differ and this enum helps decide which to send.</remarks>
internal enum JoinType
{
    /// <summary>A server-side "Create Game" operation (which will fail if the room exists).</summary>
    CreateGame,
    /// <summary>A server-side "Join Game" operation (which will fail if the room is full or closed).</summary>
    JoinGame,
    /// <summary>A server-side "Join Random Game" operation which makes users find a match to join and fails if none accept new users</summary>
    JoinRandomGame,
    /// <summary>Used for PUN Random Matchmaking, this is a combined attempt to join a room by name and create it if it's not there.</summary>
    JoinOrCreateOnDemand,
}
