// Stand-in for Unity's engine (UnityEngine.Time): a fixed 1/30 s per frame times timeScale, advanced by EngineHost.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedUnscaledTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;

		internal static void ResetClock()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			realtimeSinceStartup = 0f;
			fixedTime = 0f;
			fixedUnscaledTime = 0f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}

		internal static void Advance(float frameSeconds)
		{
			frameCount++;
			unscaledDeltaTime = frameSeconds;
			unscaledTime += frameSeconds;
			realtimeSinceStartup += frameSeconds;
			fixedUnscaledTime = unscaledTime;
			deltaTime = frameSeconds * timeScale;
			time += deltaTime;
			// fixedTime just copies time each frame and ignores fixedDeltaTime, while Unity
			// advances it in steps of fixedDeltaTime.
			fixedTime = time;
			timeSinceLevelLoad += deltaTime;
		}
	}
}
