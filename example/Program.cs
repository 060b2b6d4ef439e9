// The start: plays the Unity host's part for a small scene of the project's components (a scaled
// UI, a text, the window manager and the updater), under the engine stand-in of stubs/UnityEngine.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length != 1) {
			Console.Error.WriteLine("usage: Example UPDATE_FILE   (a version line, then a URL line)");
			return 2;
		}
		Player.Reset();
		Screen.SetResolution(800, 600, true);

		// The scene, built as Unity loads one: inactive while its components are set up.
		GameObject scene = new GameObject("Scene");
		scene.SetActive(false);
		TelletiaUiManager uiManager = scene.AddComponent<TelletiaUiManager>();
		uiManager.useScaledUI = true;
		uiManager.screenCustomSize = new Vector2(1024, 768);
		TelletiaGuiText text = scene.AddComponent<TelletiaGuiText>();
		text.guiDepth = 1;
		text.uiManager = uiManager;
		text.Text = new TextAsset { text = "Welcome to the guided tour." };
		text.area = new TelletiaUiRect { size = new Vector2(600, 100), anchorOffset = new Vector2(0, 40), uiAnchor = TextAnchor.UpperCenter };
		scene.AddComponent<MyGuiWindowManager>();
		TelletiaUpdater updater = scene.AddComponent<TelletiaUpdater>();
		updater.currentVersion = 1;
		updater.updateUrl = new Uri(Path.GetFullPath(args[0])).AbsoluteUri;
		updater.windowTitle = new TextAsset { text = "Update" };
		updater.textMessage = new TextAsset { text = "A new version is out. Download it?" };
		scene.SetActive(true);

		if (!Player.RunUntil(() => MyGuiWindowManager.instance.isWindowVisible(321), 0.02f, 500)) {
			Console.WriteLine("No update window: the file names no newer version.");
			return 1;
		}
		Console.WriteLine("Screen:");
		foreach (DrawnItem item in Player.Drawn)
			Console.WriteLine("  " + item);
		Player.Click("Yes");
		Player.Frame(0.02f);
		Console.WriteLine("Clicked Yes; URL opened: " + string.Join(", ", Player.OpenedUrls));
		return Player.OpenedUrls.Count == 1 ? 0 : 1;
	}
}
