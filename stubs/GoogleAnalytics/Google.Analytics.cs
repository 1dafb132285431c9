// Stands in for the Google Analytics plug-in's page-view reports (each view shown, a batch committed after a
// floor result): accepted, and nothing is sent.
namespace Google
{
	public static class Analytics
	{
		public static void logPageView(string page) { }

		public static void Commit() { }
	}
}
