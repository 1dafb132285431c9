using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Logging and timing: every line goes to the console and into a buffer that Flush hands back
/// (for bug reports); named timers measure how long a stage took; timestamps are Unix seconds
/// (UTC).
/// </summary>
public static class Watchdog
{
	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	static readonly DateTime startTime = DateTime.UtcNow;
	static List<string> buffer = new List<string>();
	static Dictionary<string, DateTime> timers = new Dictionary<string, DateTime>();

	static void Keep(string line)
	{
		lock (buffer)
		{
			buffer.Add(DateTime.UtcNow.ToString("HH:mm:ss.fff") + " " + line);
		}
	}

	public static void Log(object message)
	{
		Keep(Convert.ToString(message));
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Keep("[warning] " + Convert.ToString(message));
		Debug.LogWarning(message);
	}

	public static void LogError(string message)
	{
		Keep("[error] " + message);
		Debug.LogError(message);
	}

	public static void LogException(Exception e)
	{
		Keep("[exception] " + e);
		Debug.LogException(e);
	}

	public static void LogTextureLoader(string message)
	{
		Log("[TextureLoader] " + message);
	}

	/// <summary>
	/// Starts (or restarts) the timer named key.
	/// </summary>
	public static void SetTimer(string key)
	{
		timers[key] = DateTime.UtcNow;
	}

	/// <summary>
	/// Logs the seconds since SetTimer(key); a timer never set counts from the program's start.
	/// </summary>
	public static void ReadTimer(string key)
	{
		DateTime from;
		if (!timers.TryGetValue(key, out from)) from = startTime;
		Log("timer " + key + ": " + (DateTime.UtcNow - from).TotalSeconds.ToString("0.000") + " s");
	}

	public static int GetTimeStamp()
	{
		return GetTimeStamp(DateTime.UtcNow);
	}

	public static int GetTimeStamp(DateTime time)
	{
		return (int)(time.ToUniversalTime() - epoch).TotalSeconds;
	}

	public static DateTime GetDateTime(long timeStamp)
	{
		return epoch.AddSeconds(timeStamp);
	}

	/// <summary>
	/// The buffered lines, the last maxLines of them (all when negative); clear empties the
	/// buffer.
	/// </summary>
	public static string Flush(bool clear, int maxLines = -1)
	{
		lock (buffer)
		{
			int from = maxLines < 0 ? 0 : Math.Max(0, buffer.Count - maxLines);
			StringBuilder sb = new StringBuilder();
			for (int i = from; i < buffer.Count; i++)
			{
				sb.AppendLine(buffer[i]);
			}
			if (clear) buffer.Clear();
			return sb.ToString();
		}
	}
}
