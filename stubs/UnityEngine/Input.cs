// Stands in for the Unity engine: UnityEngine.Input, Touch and TouchPhase (state set by the host or a test
// through EngineHost.SetMouse / SetTouches; no keyboard is attached).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public partial struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		A = 97,
		S = 115,
		F1 = 282
	}

	public partial class Input
	{
		static Vector3 s_MousePosition;
		static bool s_Button0;
		static bool s_Button0Previous;
		static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity, which
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_Button0; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Button0 && !s_Button0Previous; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Button0 && s_Button0Previous; }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length) throw new UnityException("Index out of bounds.");
			return s_Touches[index];
		}

		public static Vector3 acceleration { get { return Vector3.zero; } }

		/// <summary>
		/// Always false whatever the name, and an unknown key name does not throw here as it does
		/// in Unity.
		/// </summary>
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }

		internal static void SetMouse(Vector3 position, bool button0)
		{
			s_MousePosition = position;
			s_Button0 = button0;
		}

		internal static void SetTouches(Touch[] touches)
		{
			s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		// After a frame: a press is no longer new; touches that began or moved stand still, ended ones go.
		internal static void EndFrame()
		{
			s_Button0Previous = s_Button0;
			List<Touch> next = new List<Touch>();
			foreach (Touch t in s_Touches)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				Touch n = t;
				if (n.phase == TouchPhase.Began || n.phase == TouchPhase.Moved)
				{
					n.phase = TouchPhase.Stationary;
					n.deltaPosition = Vector2.zero;
				}
				next.Add(n);
			}
			s_Touches = next.ToArray();
		}

		internal static void ResetState()
		{
			s_MousePosition = Vector3.zero;
			s_Button0 = false;
			s_Button0Previous = false;
			s_Touches = new Touch[0];
		}
	}
}
