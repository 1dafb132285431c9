/// <summary>
/// Lobby Type defines how the matchmaking should treat a lobby with the same name, but different type or properties.
/// </summary>
/// <remarks>
/// A lobby as combined unique identifier of name and type exists on the server-side.
/// If a client joins a lobby that doesn't exist, the server will create one.
/// </remarks>
public enum LobbyType : byte
{
    /// <summary>Standard lobby that keeps available games in a list on the server.</summary>
    Default = 0,

    /// <summary>
    /// The SqlLobby solution has much greater flexibility with regard to the room list and looks. Combine this with "new matchmaking" for pre-built filters.
    /// </summary>
    SqlLobby = 2,
}
