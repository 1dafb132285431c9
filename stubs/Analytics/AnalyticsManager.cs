// Stands in for the analytics SDK's event tracking (floor retries, purchases): events are accepted and
// nothing is sent.
using System.Collections.Generic;

public class AnalyticsManager
{
	static AnalyticsManager _instance;

	public static AnalyticsManager GetInstance()
	{
		if (_instance == null) _instance = new AnalyticsManager();
		return _instance;
	}

	public void TrackEvent(string eventName, Dictionary<string, string> attributes = null) { }
}
