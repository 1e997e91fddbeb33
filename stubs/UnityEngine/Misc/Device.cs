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
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 160f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool fullScreen = true;
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;

		public static Rect safeArea
		{
			get { return new Rect(0f, 0f, width, height); }
		}

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = width;
				r.height = height;
				r.refreshRate = 60;
				return r;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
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

		public static bool supportsVibration
		{
			get { return true; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return "0123456789abcdef0123456789abcdef"; }
		}

		public static string deviceModel
		{
			get { return "Stand-in Android Device"; }
		}

		public static string deviceName
		{
			get { return "<unknown>"; }
		}

		public static string operatingSystem
		{
			get { return "Android OS 8.0.0 / API-26"; }
		}

		public static int systemMemorySize
		{
			get { return 2048; }
		}

		public static int graphicsMemorySize
		{
			get { return 512; }
		}

		public static int processorCount
		{
			get { return 4; }
		}
	}
}
