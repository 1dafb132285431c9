/*
 * Defines the contract for sending bug reports and its callbacks for progress and for completion
 * with an error message.
 */
namespace SRDebugger.Services
{
    public delegate void BugReportCompleteCallback(bool didSucceed, string errorMessage);
    public delegate void BugReportProgressCallback(float progress);

    /// <summary>
    /// Service for sending bug reports.
    /// </summary>
    public interface IBugReportService
    {
        /// <summary>
        /// progressCallback is optional and defaults to null.
        /// </summary>
        void SendBugReport(BugReport report, BugReportCompleteCallback completeHandler, BugReportProgressCallback progressCallback = null);
    }
}
