// Stands in for the Unity engine: host-facing control of the stand-in (not engine API): the platform pausing
// and resuming the application.
namespace UnityEngine
{
	public static partial class EngineHost
	{
		// The application goes to the background (true) or comes back (false): every awoken behaviour gets
		// OnApplicationPause with that status, as the engine sends it.
		public static void SetApplicationPaused(bool paused)
		{
			EngineRuntime.CallOnAllAwoken("OnApplicationPause", paused, true);
		}
	}
}
