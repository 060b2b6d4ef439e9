using System;
using System.IO;
using UnityEngine;
using Xunit;

// The Telletia service jobs (J35-J38): OBB download, updater, uploads.
public class ServiceTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "telletia-" + Guid.NewGuid().ToString("N"));

	public ServiceTests()
	{
		Player.Reset();
		Directory.CreateDirectory(dir);
	}

	public void Dispose()
	{
		Directory.Delete(dir, true);
	}

	TelletiaUpdater Updater(string fileText)
	{
		string file = Path.Combine(dir, "update.txt");
		File.WriteAllText(file, fileText);
		GameObject go = new GameObject("updater");
		go.SetActive(false);
		TelletiaUpdater updater = go.AddComponent<TelletiaUpdater>();
		updater.currentVersion = 3;
		updater.updateUrl = new Uri(file).AbsoluteUri;
		updater.windowTitle = new TextAsset { text = "Update" };
		updater.textMessage = new TextAsset { text = "New version" };
		go.SetActive(true);
		return updater;
	}

	// J36: a newer version opens the Yes/No window and Yes opens its URL.
	[Fact]
	public void UpdaterOffersANewerVersion()
	{
		Updater("4\nhttps://telletia.test/app\n");
		Assert.True(Player.RunUntil(() => MyGuiWindowManager.instance.isWindowVisible(321), 0.02f, 100));
		Player.Click("Yes");
		Player.Frame(0.02f);
		Assert.Equal(new[] { "https://telletia.test/app" }, Player.OpenedUrls);
		Assert.False(MyGuiWindowManager.instance.isWindowVisible(321));
	}

	[Fact]
	public void UpdaterIgnoresSameVersionBadFileAndNoNetwork()
	{
		TelletiaUpdater updater = Updater("3\nhttps://telletia.test/app\n");
		for (int i = 0; i < 5; i++)
			Player.Frame(0.02f);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		File.WriteAllText(Path.Combine(dir, "update.txt"), "v4\nhttps://telletia.test/app\n");
		Player.Pause(false);
		Player.Frame(0.02f);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		File.WriteAllText(Path.Combine(dir, "update.txt"), "5\nhttps://telletia.test/app\n");
		Application.internetReachability = NetworkReachability.NotReachable;
		Player.Pause(false);
		Player.Frame(0.02f);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Player.Pause(false);
		Assert.True(Player.RunUntil(() => MyGuiWindowManager.instance.isWindowVisible(321), 0.02f, 100));
	}
}
