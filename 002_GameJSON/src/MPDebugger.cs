using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The multiplayer trace: each Log line is written to the console and kept (the newest
/// MAX_LINES, oldest dropped first) with its time, so the debug console can print the recent
/// history with PrintLog.
/// </summary>
public static class MPDebugger
{
	public const int MAX_LINES = 200;

	private static readonly List<string> _lines = new List<string>();

	public static void Log(string message)
	{
		string line = DateTime.Now.ToString("HH:mm:ss.fff") + " " + message;
		_lines.Add(line);
		if (_lines.Count > MAX_LINES)
		{
			_lines.RemoveAt(0);
		}
		Debug.Log("[MP] " + message);
	}

	/// <summary>
	/// Writes the kept lines to the console as one entry, oldest first.
	/// </summary>
	public static void PrintLog()
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendLine("[MP] log (" + _lines.Count + " lines)");
		foreach (string line in _lines)
		{
			builder.AppendLine(line);
		}
		Debug.Log(builder.ToString());
	}
}
