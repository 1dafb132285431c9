// Stands in for the Unity engine: UnityEngine.Time, advanced by the frame loop (EngineHost.Step).
namespace UnityEngine
{
	public partial class Time
	{
		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static double s_LevelLoadTime;
		internal static double s_FixedTime;
		static float s_DeltaTime;
		static float s_UnscaledDeltaTime;
		static float s_TimeScale = 1f;
		static int s_FrameCount;
		static float s_FixedDeltaTime = 0.02f;

		public static float time { get { return (float)s_Time; } }
		internal static bool s_InFixedStep;

		// Inside FixedUpdate it is the fixed step, as in the engine.
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
		}
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float unscaledDelta)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = unscaledDelta;
			s_DeltaTime = unscaledDelta * s_TimeScale;
			s_UnscaledTime += unscaledDelta;
			s_Time += s_DeltaTime;
		}

		// One fixed step due (fixed time catching up with the frame's time)?
		internal static bool StepFixed()
		{
			if (s_FixedTime + s_FixedDeltaTime > s_Time + 1e-5) return false;
			s_FixedTime += s_FixedDeltaTime;
			return true;
		}

		internal static void ResetClock()
		{
			s_Time = 0;
			s_UnscaledTime = 0;
			s_LevelLoadTime = 0;
			s_FixedTime = 0;
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			s_FixedDeltaTime = 0.02f;
		}
	}
}
