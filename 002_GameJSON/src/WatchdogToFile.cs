using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes a bug report (the watchdog log, the console log and the object/texture info) to a file
/// of its own under the app's data folder, for when the report is not sent to the server. The
/// last file written is kept in lastPath; a file that cannot be written is reported to the log.
/// </summary>
public static class WatchdogToFile
{
	public const string Folder = "WatchdogReports";

	public static string lastPath { get; private set; }

	public static void Log(string watchdogLog, string message, string objectInfo)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("=== watchdog ===\n").Append(watchdogLog ?? string.Empty).Append('\n');
		sb.Append("=== log ===\n").Append(message ?? string.Empty).Append('\n');
		sb.Append("=== objects ===\n").Append(objectInfo ?? string.Empty).Append('\n');
		try
		{
			string folder = Path.Combine(Application.persistentDataPath, Folder);
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, "report_" + DateTime.UtcNow.ToString("yyyyMMdd_HHmmss_fff") + ".txt");
			File.WriteAllText(path, sb.ToString());
			lastPath = path;
		}
		catch (Exception e)
		{
			Debug.LogWarning("WatchdogToFile: the report could not be written: " + e.Message);
		}
	}
}
