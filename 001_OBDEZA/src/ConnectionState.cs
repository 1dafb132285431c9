/// <summary>
/// High level connection state of the client. Use is optional but can help.
/// </summary>
/// <remarks>
/// Not all states are final. For example "Connected" speaks for itself but
/// "Disconnected" is the state before a connect attempt (which should immediately change).
/// "Joined" is not final because an app will want to load a level and then set its status.
/// </remarks>
public enum ConnectionState
{
    /// <summary>
    /// Opposite of Connected in this case (e.g. after being connected, the inverted bit can represent "switched to disconnected state").
    /// </summary>
    Disconnected = 0,

    /// <summary>
    /// Opposite of Disconnecting. Disconnected is more a final state.
    /// </summary>
    Connecting = 1,

    /// <summary>
    /// The client is currently connected to a server.
    /// </summary>
    Connected = 2,

    /// <summary>
    /// The client is about to close the connection to a server.
    /// </summary>
    Disconnecting = 3,

    /// <summary>
    /// The client is initializing
    /// </summary>
    InitializingApplication = 4,
}
