// Stand-in for Unity (not the real engine): game time, moved on by Player.Frame.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// This starts at the first use of Time, and ResetState leaves it running.
		/// </summary>
		static Stopwatch clock = Stopwatch.StartNew();
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		internal static int frameCount;

		public static float realtimeSinceStartup
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}

		internal static void ResetState()
		{
			time = 0f;
			deltaTime = 0f;
			frameCount = 0;
		}
	}
}
