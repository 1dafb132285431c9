// Stands in for the Unity engine: UnityEngine.Debug (prints to the console) and LogType.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's enum also has Assert (1), which this stub lacks.
	/// </summary>
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public partial class Debug
	{
		/// <summary>
		/// Always true in this stub. Unity gives true only in development builds and in the Editor.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static void Write(LogType type, string message, string stackTrace)
		{
			if (type == LogType.Log) Console.WriteLine(message);
			else if (type == LogType.Exception) Console.Error.WriteLine("Exception: " + message + "\n" + stackTrace);
			else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + message);
			Application.DispatchLog(message, stackTrace ?? "", type);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Text(message), null); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
	}
}
