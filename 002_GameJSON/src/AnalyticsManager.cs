using System;
using System.Collections.Generic;

/// <summary>
/// The game's event tracking (floor retries, purchases). No analytics service is used: events
/// are kept in order in memory (trackedEvents), capped at MAX_EVENTS, oldest dropped first.
/// </summary>
public class AnalyticsManager
{
	public const int MAX_EVENTS = 500;

	public class TrackedEvent
	{
		public string name;
		public Dictionary<string, string> attributes;
		public DateTime time;
	}

	static AnalyticsManager _instance;

	public static AnalyticsManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new AnalyticsManager();
		}
		return _instance;
	}

	public readonly List<TrackedEvent> trackedEvents = new List<TrackedEvent>();

	public void TrackEvent(string eventName, Dictionary<string, string> attributes = null)
	{
		trackedEvents.Add(new TrackedEvent() {
			name = eventName ?? string.Empty,
			attributes = attributes == null ? new Dictionary<string, string>() : new Dictionary<string, string>(attributes),
			time = DateTime.UtcNow,
		});
		if (trackedEvents.Count > MAX_EVENTS)
		{
			trackedEvents.RemoveAt(0);
		}
	}
}
