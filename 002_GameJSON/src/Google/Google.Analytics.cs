namespace Google {
	/// <summary>
	/// The game's page-view reports: ViewController reports each view shown (logPageView), and
	/// Game commits the batch gathered so far after a floor result (Commit), which hands each
	/// page to the logger and starts a new batch. No analytics service is reached.
	/// </summary>
	public static class Analytics {
		static readonly System.Collections.Generic.List<string> _pending = new System.Collections.Generic.List<string>();

		public static IGALogger logger = new GADebugLogger();

		public static void logPageView(string page)
		{
			_pending.Add(page);
		}

		public static void Commit()
		{
			foreach (string page in _pending) {
				logger.logSuccessfulRequest(page);
			}
			_pending.Clear();
		}
	}
}
