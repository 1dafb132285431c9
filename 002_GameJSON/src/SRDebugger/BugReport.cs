namespace SRDebugger
{
	/// <summary>
	/// A bug report handed to the bug report service (IBugReportService.SendBugReport): what the
	/// user wrote and the address to answer to.
	/// </summary>
	public class BugReport
	{
		public string UserDescription;
		public string Email;
	}
}
