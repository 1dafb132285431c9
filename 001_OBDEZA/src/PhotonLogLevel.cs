/// <summary>
/// Available log levels for the PUN logger. Used in PhotonNetwork.logLevel.
/// </summary>
public enum PhotonLogLevel
{
    /// <summary>Only errors are logged.</summary>
    ErrorsOnly,

    /// <summary>Shows united logs. Informational.</summary>
    Informational,

    /// <summary>Best for debugging issues. Shows errors and details of all traffic. Not recommended for release builds.</summary>
    Full
}
