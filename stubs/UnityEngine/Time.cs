// Stand-in for the Unity engine's Time (UnityEngine); not the engine's code.

namespace UnityEngine
{
	// Each Engine.Frame advances a fixed 1/60 s; time and deltaTime are scaled by timeScale.
	public static class Time
	{
		internal const double Step = 1.0 / 60.0;
		internal static double now;
		internal static double fixedNow;
		internal static double fixedAccumulator;
		internal static double real;
		internal static bool inFixedUpdate;
		static float s_DeltaTime;

		public static float time { get { return (float)now; } }
		public static float fixedTime { get { return (float)fixedNow; } }
		public static float deltaTime { get { return inFixedUpdate ? (float)Step : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return (float)Step; } }
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance()
		{
			frameCount++;
			double scaled = Step * timeScale;
			s_DeltaTime = (float)scaled;
			now += scaled;
			fixedAccumulator += scaled;
			real += Step;
		}

		internal static void Reset()
		{
			now = fixedNow = fixedAccumulator = real = 0.0;
			s_DeltaTime = 0f;
			inFixedUpdate = false;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
