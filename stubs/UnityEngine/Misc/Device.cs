// Stand-in for Unity's engine (Screen, SystemInfo): answers as a plain Android device.
using System;

namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public sealed class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 160f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

		public static Rect safeArea
		{
			// Always the whole screen in this stub; Unity insets it on devices with cutouts or
			// rounded corners.
			get { return new Rect(0f, 0f, width, height); }
		}
	}

	public static class SystemInfo
	{
		public static bool supportsAccelerometer
		{
			get { return true; }
		}

		public static bool supportsGyroscope
		{
			get { return true; }
		}
	}
}
