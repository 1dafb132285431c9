// Stands in for the Unity engine: UnityEngine.Application and UnityEngine.SceneManagement.SceneManager
// (scenes are not written: a scene is a builder that the host registers with EngineHost.RegisterScene).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		Android = 11,
		LinuxEditor = 16
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	// A background operation: a coroutine that yields one waits until it is done.
	public partial class AsyncOperation : YieldInstruction
	{
		internal virtual bool Done { get { return true; } }
		public bool isDone { get { return Done; } }
	}

	public partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_LogCallbackThreaded;

		[ThreadStatic] static bool s_Dispatching;

		// A log written by the log handler itself is not handed to the handler again.
		internal static void DispatchLog(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = s_LogCallbackThreaded;
			if (cb == null || s_Dispatching) return;
			s_Dispatching = true;
			try { cb(condition, stackTrace, type); }
			finally { s_Dispatching = false; }
		}

		[Obsolete("Application.RegisterLogCallbackThreaded is deprecated. Use Application.logMessageReceivedThreaded instead.")]
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LogCallbackThreaded = handler; }

		// The platform is the editor's (platform-only code stays off).
		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsEditor;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXEditor;
				return RuntimePlatform.LinuxEditor;
			}
		}

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		static string DataFolder(string sub)
		{
			string dir = Path.Combine(PlayerPrefs.Folder, sub);
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string persistentDataPath { get { return DataFolder("persistent"); } }
		public static string temporaryCachePath { get { return DataFolder("cache"); } }

		// Opening a web page is left to the platform: nothing is shown here.
		public static void OpenURL(string url) { }

		// As the engine does, the preferences are written to disk after OnApplicationQuit.
		public static void Quit()
		{
			EngineRuntime.CallOnAllAwoken("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name) { EngineRuntime.LoadScene(name); }
		[Obsolete("Use SceneManager.LoadSceneAsync")]
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			EngineRuntime.LoadScene(levelName);
			return new AsyncOperation();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public partial struct Scene
	{
		internal string m_Name;
		public string name { get { return m_Name; } }
	}

	public partial class SceneManager
	{
		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.m_Name = EngineRuntime.s_ActiveScene;
			return s;
		}
	}
}
