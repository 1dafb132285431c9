/*
 * Defines a logging contract for request stages, with two implementations. One writes tagged lines
 * through Watchdog.Log. The other discards every call, so callers can switch logging off without
 * null checks.
 */
using UnityEngine;

namespace Google {
	public interface IGALogger {
		void log(string data);
		void logStartRequest(string url);
		void logSuccessfulRequest(string url);
		void logFailedRequest(string url, string error);
	}

	public class GADebugLogger : IGALogger {

		private string _pathToLogFile;

		public GADebugLogger() {
		}

		public void log(string data)
		{
			Watchdog.Log(data);
		}
		
		public void logStartRequest(string url) {
			// Each request helper tags the URL with its stage and routes it through log, so all of
			// this logger's output goes through that one method.
			log(string.Format("[started] {0}", url));
		}

		public void logSuccessfulRequest (string url) {
			log(string.Format("[succeeded] {0}", url));
		}

		public void logFailedRequest (string url, string error) {
			log(string.Format("[failed] {0}, {1}", url, error));
		}
	}
	
	public class GAEmptyLogger : IGALogger {

		public GAEmptyLogger() {
		}

		public void log(string data)
		{
			
		}
		
		public void logStartRequest(string url) {
		}
		
		public void logSuccessfulRequest (string url) {
		}
		
		public void logFailedRequest (string url, string error) {
		}
	}
}
