// Stand-in for Unity (not the real engine): what the device or OS would show, recorded for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Player
	{
		/// <summary>
		/// Each Record method keeps its argument or flag for the host and writes a matching Debug
		/// line; ResetRecords clears all five.
		/// </summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> MoviesPlayed = new List<string>();
		public static readonly List<string> LoadedLevels = new List<string>();
		public static bool QuitRequested { get; private set; }
		public static bool ActivityIndicator { get; private set; }

		internal static void RecordUrl(string url)
		{
			OpenedUrls.Add(url);
			Debug.Log("[Player] OpenURL " + url);
		}

		internal static void RecordQuit()
		{
			QuitRequested = true;
			Debug.Log("[Player] Quit requested");
		}

		internal static void RecordMovie(string path)
		{
			MoviesPlayed.Add(path);
			Debug.Log("[Player] PlayFullScreenMovie " + path);
		}

		internal static void RecordActivityIndicator(bool on)
		{
			ActivityIndicator = on;
			Debug.Log("[Player] Activity indicator " + (on ? "on" : "off"));
		}

		internal static void RecordLevel(string level)
		{
			LoadedLevels.Add(level);
			Debug.Log("[Player] LoadLevel " + level);
		}

		internal static void ResetRecords()
		{
			OpenedUrls.Clear();
			MoviesPlayed.Clear();
			LoadedLevels.Clear();
			QuitRequested = false;
			ActivityIndicator = false;
		}
	}
}
