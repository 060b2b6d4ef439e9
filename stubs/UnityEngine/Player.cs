// Stand-in for Unity (not the real engine): the host's side, not Unity API. A test or program
// plays the engine's part through it: Reset, then build a scene, then run frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Player
	{
		internal static List<GameObject> objects = new List<GameObject>();

		// The host's log: every Debug line of the run (Debug.Log and the records).
		public static List<string> Log
		{
			get { return Debug.logged; }
		}

		// Destroys every object and puts all static state back.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null)
					go.DestroyObject();
			}
			objects.Clear();
			Debug.logged.Clear();
			Time.ResetState();
			Input.ResetState();
			Screen.ResetState();
			Application.ResetState();
			PlayerPrefs.ResetState();
			Resources.ResetState();
			SystemInfo.ResetState();
			WebCamTexture.ResetState();
			GUI.ResetState();
			Physics.ResetState();
			ResetRecords();
			ResetGui();
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			return objects.ToArray();
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToArray().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
		}

		internal static List<MonoBehaviour> LiveBehaviours()
		{
			return Behaviours().Where(mb => mb.enabled && !mb.destroyed).ToList();
		}

		static bool Live(MonoBehaviour mb)
		{
			return mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;
		}

		// One frame of the engine.
		public static void Frame(float deltaTime)
		{
			Time.time += deltaTime;
			Time.deltaTime = deltaTime;
			Time.frameCount++;
			Input.BeginFrame();
			Physics.UpdateMouseOver();
			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour mb in live) {
				if (!mb.started && Live(mb)) {
					mb.started = true;
					mb.CallMessage("Start", null, false);
				}
			}
			foreach (MonoBehaviour mb in live) {
				if (mb.started && Live(mb))
					mb.CallMessage("Update", null, false);
			}
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				mb.RunDueInvokes();
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				mb.ResumeCoroutines(false);
			Animation.Tick(deltaTime);
			AudioSource.Tick(deltaTime);
			GUI.RunOnGUI(LiveBehaviours().Where(mb => MonoBehaviour.FindMethod(mb.GetType(), "OnGUI") != null).ToList());
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				mb.ResumeCoroutines(true);
			Input.EndFrame();
		}

		// Runs frames of the given length until the condition holds, at most maxFrames; true when it held.
		public static bool RunUntil(System.Func<bool> condition, float deltaTime, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !condition(); i++) {
				Frame(deltaTime);
				if (!condition())
					System.Threading.Thread.Sleep(1);
			}
			return condition();
		}

		// The application goes to the background (true) or comes back (false).
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				mb.CallMessage("OnApplicationPause", paused, true);
		}
	}
}
