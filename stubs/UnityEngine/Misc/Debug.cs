// Stand-in for Unity's engine (UnityEngine.Debug): writes the log to Console.Out with a prefix; draws nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return !StandInReleaseBuild; }
		}

		// The game runs as the release build it ships as, so the checks that debug builds skip stay in force.
		// Test hook: a test's own call may set it false to answer as a debug build (EngineHost.Reset sets it back).
		public static bool StandInReleaseBuild = true;

		static void Write(string prefix, object message)
		{
			Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message)
		{
			Write("[Log] ", message);
		}

		public static void LogWarning(object message)
		{
			Write("[Warning] ", message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("[Warning] ", message);
		}

		public static void LogError(object message)
		{
			Write("[Error] ", message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}
	}
}
