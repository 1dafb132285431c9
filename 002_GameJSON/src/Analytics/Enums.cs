namespace Analytics
{
    /// <summary>
    /// Result of trying to record one analytics event. Only Recorded and LoggingDelayed mean the
    /// event will be logged.
    /// </summary>
    public enum EventRecordStatus
    {
        /// <summary>
        /// The event log was not recorded.
        /// </summary>
        Failed,
        /// <summary>
        /// Event recorded successfully.
        /// </summary>
        Recorded,
        /// <summary>
        /// The user defined uniqueEventId is exceeding uniqueEventId count limit,
        /// other parameters would be dropped before logging.
        /// </summary>
        UniqueCountExceeded,
        /// <summary>
        /// Params being logged includes more than the maximum parameters limit,
        /// drops the extra params in the parameter list other than dropping the whole event.
        /// </summary>
        ParamsCountExceeded,
        /// <summary>
        /// Logging is exceeding per session quota (maxLogCount), event not recorded.
        /// </summary>
        LogCountExceeded,
        /// <summary>
        /// Logging is getting delayed before SDK get initialized,
        /// will be logged once SDK is initialized successfully.
        /// </summary>
        LoggingDelayed
    }

    /// <summary>
    /// Values are ordered from least to most verbose.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// No analytics logging.
        /// </summary>
        None,

        /// <summary>
        /// Enables logging of critical messages. 
        /// Use this to debug integration issues.
        /// </summary>
        CriticalOnly,

        /// <summary>
        /// Enables logging of critical and debugging messages.
        /// </summary>
        Debug,

        /// <summary>
        /// Enables logging of everything.
        /// </summary>
        All
    }

    /// <summary>
    /// None is the default value (0), used when no gender is set.
    /// </summary>
    public enum UserGender
    {
        None,
        Male,
        Female
    }
}
