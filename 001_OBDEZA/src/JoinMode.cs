/// <summary>
/// Used internally in PUN to know how a new room should be joined: Joined normally, created implicitly or rejoined.
/// </summary>
public enum JoinMode : byte
{
    /// <summary>A room should be joined normally, if possible.</summary>
    Default,

    /// <summary>A room should be created implicitly. No problem if room is existing.</summary>
    CreateIfNotExists,

    /// <summary>A known room should be rejoined.</summary>
    Rejoin
}
