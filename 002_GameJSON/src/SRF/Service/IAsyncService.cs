namespace SRF.Service
{
    /// <summary>
    /// Specialized interface for services which have loading and loaded periods.
    /// </summary>
    public interface IAsyncService
    {
        /// <summary>
        /// False during the loading period and true once loading has finished.
        /// </summary>
        bool IsLoaded { get; }
    }
}
