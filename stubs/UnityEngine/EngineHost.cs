// Stands in for the Unity engine: the host-facing control of the stand-in (not engine API). The host program and
// the tests set the engine going with it: reset, scene builders, frames, input.
using System;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// Destroys every object, forgets scenes, puts time and frame count to 0, clears input, reloads PlayerPrefs.
		public static void Reset() { EngineRuntime.Reset(); }

		// A scene builder: Application.LoadLevel / SceneManager.LoadScene with this name runs it.
		public static void RegisterScene(string name, Action build) { EngineRuntime.RegisterScene(name, build); }

		// One frame: pending Start, Update, Invoke timers, coroutines, LateUpdate, end-of-frame coroutines,
		// destroys, pending scene load. Time advances by deltaTime (scaled by Time.timeScale) at its start.
		public static void Step(float deltaTime) { EngineRuntime.Step(deltaTime); }

		public static void RunFrames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++) EngineRuntime.Step(deltaTime);
		}

		public static void SetMouse(Vector3 position, bool button0) { Input.SetMouse(position, button0); }

		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }

		// Places an asset at a Resources path, as a build would hold it (Resources.Load finds it untyped too).
		public static void SetResource(string path, Object asset) { Resources.Put(path, asset); }

		// The player types text into the keyboard opened last, and presses done; false when no keyboard is open.
		public static bool Type(string text)
		{
			TouchScreenKeyboard k = TouchScreenKeyboard.s_Focused;
			if (k == null || !k.active || k.done) return false;
			k.text = text;
			k.done = true;
			return true;
		}
	}
}
