/// <summary>Option to define how matchmaking in a room should behave.</summary>
/// <remarks>
/// Defines if players should be add their next expected players when joining, but also
/// how to handle players entering or leaving games on the server.
/// </remarks>
public enum MatchmakingMode : byte
{
    /// <summary>Default behaviour. Room fills up with whoever joins till it's full. Matchmaking adjusts expected users automatically + always assumes leave is "zombie for a while"</summary>
    FillRoom = 0,

    /// <summary>This mode will take all players trying to join together and setup matches with up to [soft] MaxPlayers. Rankings and Fair Play are not within the reach of this option.</summary>
    SerialMatching = 1,

    /// <summary>Players get sorted into matches based on their matching properties and the filter. Fair Play as option allows to ask everyone to confirm the matchup or re-match on timeout.</summary>
    RandomMatching = 2,
}
