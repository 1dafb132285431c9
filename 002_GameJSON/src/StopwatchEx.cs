using System;
using System.Diagnostics;

/// <summary>
/// Trace marks: each call logs the label with the time since the previous mark.
/// </summary>
public class StopwatchEx
{
	static Stopwatch _watch = Stopwatch.StartNew();
	static double _lastMark = 0;

	public static void Trace(string label)
	{
		double now = _watch.Elapsed.TotalMilliseconds;
		Console.WriteLine("[StopwatchEx] " + label + " +" + (now - _lastMark).ToString("0.00") + "ms");
		_lastMark = now;
	}
}
