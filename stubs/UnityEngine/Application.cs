// Stand-in for Unity (not the real engine): Application, AsyncOperation, PlayerPrefs, Handheld and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// Host: the platform the player runs on, the streaming assets folder, the network state.
		public static RuntimePlatform platform { get; set; }
		public static string streamingAssetsPath { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static int loadedLevel { get; private set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		public static void Quit()
		{
			Player.RecordQuit();
			foreach (MonoBehaviour mb in Player.LiveBehaviours())
				mb.CallMessage("OnApplicationQuit", null, false);
		}

		/// <summary>
		/// Only records the URL for the host to read; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Player.RecordUrl(url); }

		// Scenes are not written: a load records the level and sets loadedLevel.
		public static void LoadLevel(int index)
		{
			Player.RecordLevel(index.ToString());
			loadedLevel = index;
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			Player.RecordLevel(levelName);
			// The level is only recorded, and the operation finishes after three frames, whereas
			// Unity loads the scene in the background.
			return new AsyncOperation(3);
		}

		internal static void ResetState()
		{
			platform = RuntimePlatform.WindowsPlayer;
			streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			loadedLevel = 0;
			backgroundLoadingPriority = ThreadPriority.Normal;
			AsyncOperation.pending.Clear();
		}

		static Application() { ResetState(); }
	}

	public enum RuntimePlatform
	{
		WindowsPlayer = 2, Android = 11
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public enum ThreadPriority { Low = 0, Normal = 2, High = 4 }

	// An operation done after a number of frames, its progress rising meanwhile.
	public class AsyncOperation : YieldInstruction
	{
		internal static List<AsyncOperation> pending = new List<AsyncOperation>();
		int frames, framesDone;

		internal AsyncOperation(int frames)
		{
			this.frames = frames;
			if (frames > 0)
				pending.Add(this);
			else
				isDone = true;
		}

		internal bool isDone { get; private set; }
		internal float progress { get { return isDone ? 1f : (float)framesDone / frames; } }
		public int priority { get; set; }

		// Called at the start of each frame.
		internal static void Tick()
		{
			foreach (AsyncOperation op in pending.ToArray()) {
				if (++op.framesDone < op.frames)
					continue;
				pending.Remove(op);
				op.isDone = true;
			}
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Only floats are kept, in memory, and ResetState clears them; Unity saves PlayerPrefs to
		/// disk between runs.
		/// </summary>
		static Dictionary<string, float> floats = new Dictionary<string, float>();

		public static void SetFloat(string key, float value) { floats[key] = value; }

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float v;
			return floats.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static bool HasKey(string key) { return floats.ContainsKey(key); }

		internal static void ResetState() { floats.Clear(); }
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Player.RecordMovie(path);
			return true;
		}

		public static void StartActivityIndicator() { Player.RecordActivityIndicator(true); }
		public static void StopActivityIndicator() { Player.RecordActivityIndicator(false); }
	}

	public enum FullScreenMovieControlMode { Full }

	public enum FullScreenMovieScalingMode { AspectFit = 1 }
}
