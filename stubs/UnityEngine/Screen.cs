// Stand-in for Unity (not the real engine): Screen, SleepTimeout, ScreenOrientation, SystemInfo.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		static int w, h;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		// Host: dots per inch of the display.
		public static float dpi { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static int sleepTimeout { get; set; }
		public static bool showCursor { get; set; }

		// Host (and Unity): the screen size in pixels.
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			w = width;
			h = height;
		}

		internal static void ResetState()
		{
			w = 800;
			h = 600;
			dpi = 96f;
			orientation = ScreenOrientation.LandscapeLeft;
			sleepTimeout = -2; // Unity's SleepTimeout.SystemSetting
			showCursor = true;
		}

		static Screen() { ResetState(); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum ScreenOrientation
	{
		Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5
	}

	public static class SystemInfo
	{
		// Host: whether the device has a gyroscope (default false, as on a desktop).
		public static bool supportsGyroscope { get; set; }

		internal static void ResetState() { supportsGyroscope = false; }
	}
}
