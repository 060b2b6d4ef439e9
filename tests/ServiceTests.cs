using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

// The Telletia service jobs: OBB download, updater, uploads; and the streamed gallery.
// The web jobs talk over HTTP to the server stand-in (stubs/TelletiaServer) on 127.0.0.1.
public class ServiceTests : IDisposable
{
	/// <summary>
	/// A folder of its own for each test instance, deleted with everything in it on Dispose.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "telletia-" + Guid.NewGuid().ToString("N"));
	TelletiaServer server;
	// Frames to wait for a web answer: over 5 s (the first request of a run takes up to a second)
	const int Wait = 5000;

	// Records the messages it receives.
	public class Receiver : MonoBehaviour
	{
		internal List<string> got = new List<string>();

		void Shared() { got.Add("Shared"); }
	}

	public ServiceTests()
	{
		Player.Reset();
		Directory.CreateDirectory(dir);
	}

	public void Dispose()
	{
		server?.Dispose();
		Directory.Delete(dir, true);
	}

	// The server stand-in on a free port, serving dir/www.
	void Serve()
	{
		server = new TelletiaServer(Path.Combine(dir, "www"), TelletiaServer.FreePort());
		server.Start();
	}

	// A w x h image of one colour (a JPEG for *.jpg, else a PNG).
	static void Image(string path, int w, int h)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		byte[] rgba = new byte[w * h * 4];
		for (int i = 0; i < rgba.Length; i += 4)
			(rgba[i], rgba[i + 3]) = (220, 255);
		using (FileStream s = File.Create(path)) {
			if (path.EndsWith(".jpg"))
				new ImageWriter().WriteJpg(rgba, w, h, ColorComponents.RedGreenBlueAlpha, s, 90);
			else
				new ImageWriter().WritePng(rgba, w, h, ColorComponents.RedGreenBlueAlpha, s);
		}
	}

	static bool Shown(string text)
	{
		return Player.Drawn.Exists(d => d.Text == text);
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

	// A newer version opens the Yes/No window and Yes opens its URL.
	[Fact]
	public void UpdaterOffersANewerVersion()
	{
		// currentVersion is 3, so version 4 counts as newer; the file's second line is the URL
		// that Yes opens.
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
		// A version that does not parse as a number shows nothing.
		File.WriteAllText(Path.Combine(dir, "update.txt"), "v4\nhttps://telletia.test/app\n");
		// Resuming after a pause makes the updater read the file again.
		Player.Pause(false);
		Player.Frame(0.02f);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		File.WriteAllText(Path.Combine(dir, "update.txt"), "5\nhttps://telletia.test/app\n");
		// With no network, even a newer version shows nothing.
		Application.internetReachability = NetworkReachability.NotReachable;
		Player.Pause(false);
		Player.Frame(0.02f);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Player.Pause(false);
		Assert.True(Player.RunUntil(() => MyGuiWindowManager.instance.isWindowVisible(321), 0.02f, 100));
	}

	// A streamed gallery of the server folder (or disk folder) base, with Gallery, Prev and Next buttons.
	ImagesGalleryTouch Gallery(string baseAddress, int bufferSize, bool withManager)
	{
		GameObject go = new GameObject("gallery");
		go.SetActive(false);
		ImagesGalleryTouch g = go.AddComponent<ImagesGalleryTouch>();
		g.useStreamedFile = true;
		// The listing goes through the server's script; the images come from the base address.
		g.scriptAddress = server.Url;
		g.baseAdress = baseAddress;
		g.imageBufferSize = bufferSize;
		g.anchorOffset = new Vector2(-100, 0);
		g.galleryOnContent = new GUIContent("Gallery");
		g.LoadTexture = new Texture2D(1, 1, TextureFormat.RGB24, false) { name = "loading" };
		g.videoContentOverlay = new GUIContent("Play", new Texture2D(8, 8, TextureFormat.RGB24, false));
		g.showNavButton = true;
		g.navPreviousZone = new TelletiaUiRect { size = new Vector2(100, 50), uiAnchor = TextAnchor.LowerLeft };
		g.navPreviousContent = new GUIContent("Prev");
		g.navNextZone = new TelletiaUiRect { size = new Vector2(100, 50), uiAnchor = TextAnchor.LowerRight };
		g.navNextContent = new GUIContent("Next");
		if (withManager)
			g.dlManagerImage = go.AddComponent<TelletiaDownloadManager>();
		go.SetActive(true);
		Player.Frame(0.02f);
		Player.Click("Gallery");
		return g;
	}

	// List.php gives the folder's images, they come through the download manager; the play
	// button of the *_VideoPreview image plays its video from the server.
	[Fact]
	public void GalleryStreamsTheServersFolder()
	{
		Serve();
		Image(Path.Combine(server.Root, "g", "a_VideoPreview.png"), 4, 2);
		Image(Path.Combine(server.Root, "g", "b.png"), 2, 2);
		File.WriteAllText(Path.Combine(server.Root, "g", "notes.txt"), "no image");
		ImagesGalleryTouch g = Gallery(server.Url + "g/", 10, true);
		Assert.True(Player.RunUntil(() => g.galleryIsOn, 0.02f, Wait));
		Player.Frame(0.02f);
		// 4x2 fitted in 800x600; 2x2 in the next image's place, 10 px to the right
		Assert.Contains(Player.Drawn, d => d.Texture == "a_VideoPreview" && d.Rect.Equals(new Rect(0, 100, 800, 400)));
		Assert.Contains(Player.Drawn, d => d.Texture == "b" && d.Rect.Equals(new Rect(910, 0, 600, 600)));
		Player.Click("Play");
		Player.Frame(0.02f);
		Assert.Equal(new[] { server.Url + "g/a" }, Player.MoviesPlayed);
	}

	// The images put in the gallery's cache so far, in order (one-digit names).
	static string Cached()
	{
		// "[Log] Add " is ten characters, so index 10 is the first character of the name.
		return string.Concat(Player.Log.Where(l => l.StartsWith("[Log] Add ")).Select(l => l[10]));
	}

	// Clicks a nav button and lets the slide end, times times.
	static void Step(string button, int times)
	{
		for (int i = 0; i < times; i++) {
			Player.Frame(0.25f);
			Player.Click(button);
			// Seven 0.25 s frames, 1.75 s, let the slide finish before the next click.
			for (int f = 0; f < 7; f++)
				Player.Frame(0.25f);
		}
	}

	// 6 of 7 images are buffered; showing the 5th prebuffers the 7th, two ahead, and pushes the
	// 1st out, which is downloaded again when the 3rd shows (it prebuffers two back).
	[Fact]
	public void GalleryCacheIsBounded()
	{
		Serve();
		for (int i = 0; i < 7; i++)
			Image(Path.Combine(server.Root, "g", i + ".png"), 2, 2);
		ImagesGalleryTouch g = Gallery(server.Url + "g/", 6, false);
		Assert.True(Player.RunUntil(() => g.galleryIsOn, 0.02f, Wait));
		// Six slots for seven images: the seventh waits.
		Assert.Equal("012345", Cached());
		Step("Next", 3);
		Assert.Equal("012345", Cached());
		Step("Next", 1);
		Assert.True(Player.RunUntil(() => Cached() == "0123456", 0.1f, Wait));
		Step("Prev", 2);
		Assert.True(Player.RunUntil(() => Cached().StartsWith("01234560"), 0.1f, Wait));
		// buffer 1: the next image is pending under its text indicator; closed then, the gallery opens again
		Player.Reset();
		g = Gallery(server.Url + "g/", 1, false);
		g.loadWaitPicture = new GUIContent("wait");
		Assert.True(Player.RunUntil(() => g.galleryIsOn, 0.02f, Wait));
		Player.Frame(0.02f);
		Assert.True(Shown("wait"));
		Player.Click(new Vector2(750, 50)); // the close button
		// Closing lets the pending download finish: images 0 and 1 both end up cached.
		Assert.True(Player.RunUntil(() => Cached() == "01", 0.02f, Wait));
		Player.Click("Gallery");
		Assert.True(Player.RunUntil(() => g.galleryIsOn, 0.02f, Wait));
	}

	// An unknown list folder (404) leaves the gallery closed; a folder on disk is listed as is.
	[Fact]
	public void GalleryUnknownFolderAndDiskFolder()
	{
		Serve();
		ImagesGalleryTouch g = Gallery(server.Url + "none/", 10, false);
		Player.Frame(0.02f);
		// The 404 ends loading without opening the gallery; its button is drawn again.
		Assert.True(Player.RunUntil(() => !g.isLoading, 0.02f, Wait));
		Player.Frame(0.02f);
		Assert.False(g.galleryIsOn);
		Assert.True(Shown("Gallery"));
		Assert.Contains("[Log] Error while loading :404 Not Found", Player.Log);
		Image(Path.Combine(dir, "disk", "pics", "x.png"), 2, 1);
		File.WriteAllText(Path.Combine(dir, "disk", "pics", "readme.txt"), "");
		Application.streamingAssetsPath = Path.Combine(dir, "disk");
		g.streamFromDisk = g.useStreamingAssetFolfer = true;
		g.baseAdress = "pics/";
		Player.Click("Gallery");
		Assert.True(Player.RunUntil(() => g.galleryIsOn, 0.02f, Wait));
		Player.Frame(0.02f);
		// 2x1 fills 800 wide at 400 high, centred at y 100 like the 4x2 above.
		Assert.Contains(Player.Drawn, d => d.Texture == "x" && d.Rect.Equals(new Rect(0, 100, 800, 400)));
		// streamFromDisk alone: the folder is listed there too, its video path kept relative
		Image(Path.Combine(dir, "disk", "vids", "v_VideoPreview.png"), 2, 1);
		Player.Click(new Vector2(750, 50)); // the close button
		Player.Frame(0.02f);
		g.useStreamingAssetFolfer = false;
		g.baseAdress = "vids/";
		Player.Click("Gallery");
		Assert.True(Player.RunUntil(() => g.galleryIsOn, 0.02f, Wait));
		Player.Frame(0.02f);
		Player.Click("Play");
		Player.Frame(0.02f);
		// Without the streaming assets folder the path stays relative to the base address.
		Assert.Equal(new[] { "vids/v" }, Player.MoviesPlayed);
	}

	// The OBB downloader on Android, an empty expansion folder, the main OBB in the store (inactive).
	DownloadObbTelletia Obb()
	{
		Application.platform = RuntimePlatform.Android;
		GooglePlayDownloader.expansionFilePath = Path.Combine(dir, "obb");
		GooglePlayDownloader.storePath = Path.Combine(dir, "store");
		Directory.CreateDirectory(GooglePlayDownloader.expansionFilePath);
		Directory.CreateDirectory(GooglePlayDownloader.storePath);
		// The store holds version 2 of the main OBB; the expansion folder starts empty.
		File.WriteAllText(Path.Combine(dir, "store", "main.2.com.telletia.obb"), "assets");
		GameObject go = new GameObject("obb");
		go.SetActive(false);
		LoadingGui loading = go.AddComponent<LoadingGui>();
		loading.depth = 1; // behind the windows
		loading.skin = new GUISkin { customStyles = new[] { new GUIStyle { name = "progressbarBackground" }, new GUIStyle { name = "progressbarForground" } } };
		DownloadObbTelletia obb = go.AddComponent<DownloadObbTelletia>();
		obb.uiLoading = loading;
		obb.errorTitle = new TextAsset { text = "Error" };
		obb.infoTitle = new TextAsset { text = "Info" };
		obb.externalStorageError = new TextAsset { text = "No storage" };
		obb.downloadWarningMsg = new TextAsset { text = "Download the data?" };
		return obb;
	}

	// No main OBB: Yes fetches it, loads it, then loads the next level.
	[Fact]
	public void ObbIsFetchedThenTheNextLevelLoads()
	{
		DownloadObbTelletia obb = Obb();
		obb.gameObject.SetActive(true);
		Player.Frame(0.02f);
		Assert.True(Shown("Download the data?"));
		Player.Click("Yes");
		Assert.True(Player.RunUntil(() => Player.LoadedLevels.Count > 0, 0.1f, 10));
		Assert.Equal(new[] { "1" }, Player.LoadedLevels);
		// Yes copies the store file into the expansion folder before level 1 loads.
		Assert.True(File.Exists(Path.Combine(dir, "obb", "main.2.com.telletia.obb")));
		Assert.Equal(LoadingGui.LoadingGuiType.UndeterminedNative, obb.uiLoading.loadingBarType);
	}

	[Fact]
	public void ObbOffAndroidNoAndAlreadyThere()
	{
		// Off Android: the error window, whose Ok quits
		DownloadObbTelletia obb = Obb();
		// Set after Obb(), which sets Android.
		Application.platform = RuntimePlatform.WindowsPlayer;
		obb.gameObject.SetActive(true);
		Player.Frame(0.02f);
		Assert.True(Shown("Use GooglePlayDownloader only on Android device!"));
		Player.Click("Ok");
		Player.Frame(0.02f);
		Assert.True(Player.QuitRequested);
		// No quits
		Player.Reset();
		Obb().gameObject.SetActive(true);
		Player.Frame(0.02f);
		Player.Click("No");
		Player.Frame(0.02f);
		Assert.True(Player.QuitRequested && Player.LoadedLevels.Count == 0);
		// A main OBB already there is loaded at once, without a window
		Player.Reset();
		obb = Obb();
		// Any main OBB in the expansion folder counts, here version 1 though the store has 2.
		File.WriteAllText(Path.Combine(dir, "obb", "main.1.com.telletia.obb"), "assets");
		obb.gameObject.SetActive(true);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		Assert.True(Player.RunUntil(() => Player.LoadedLevels.Count > 0, 0.1f, 10));
	}

	TelletiaUploadData Uploader(string address)
	{
		GameObject go = new GameObject("upload");
		go.SetActive(false);
		TelletiaUploadData up = go.AddComponent<TelletiaUploadData>();
		up.adress = address;
		go.SetActive(true);
		Player.Frame(0.02f);
		return up;
	}

	// The photo is stored on the server and the link it answers is opened; for "mail" a mailto: with it.
	[Fact]
	public void ShareImageOpensTheLink()
	{
		Serve();
		string photo = Path.Combine(dir, "photo.jpg");
		Image(photo, 3, 2);
		TelletiaUploadData up = Uploader(server.Url + "share");
		up.ShareImage("facebook", "Sunset", photo);
		Assert.True(Player.RunUntil(() => Player.OpenedUrls.Count > 0, 0.1f, Wait));
		string url = Player.OpenedUrls[0];
		Assert.StartsWith(server.Url + "shared/", url);
		// The name after the last slash of the answered link is the stored file's name, holding
		// the photo's bytes.
		Assert.Equal(File.ReadAllBytes(photo), File.ReadAllBytes(Path.Combine(server.SharedFolder, url.Substring(url.LastIndexOf('/') + 1))));
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		up.ShareImage("mail", "Sunset", photo);
		Assert.True(Player.RunUntil(() => Player.OpenedUrls.Count > 1, 0.1f, Wait));
		Assert.Matches(@"^mailto:\?subject=La%20Fabrique%20Cubiste&body=http://127\.0\.0\.1:\d+/shared/\w+\.jpg$", Player.OpenedUrls[1]);
	}

	// The texture goes as a JPEG to each recipient, with progress windows, then the success window.
	[Fact]
	public void SendEmailListMailsEachRecipient()
	{
		Serve();
		Texture2D tex = new Texture2D(4, 2, TextureFormat.RGB24, false);
		// All eight pixels red, i % 4 the column and i / 4 the row.
		for (int i = 0; i < 8; i++)
			tex.SetPixel(i % 4, i / 4, new Color(1, 0, 0, 1));
		TelletiaUploadData up = Uploader(server.Url + "mail");
		up.SendEmailList(new List<string> { "ann@telletia.test", "bob@telletia.test" }, "photo.jpg", tex);
		Player.Frame(0.02f);
		// The first frame already shows the progress window for the first of two recipients.
		Assert.True(Shown("Envoi 1/2") && Shown("Veuillez patienter pendant l'envoi..."));
		Assert.True(Player.RunUntil(() => Shown("Les e-mails ont bien été envoyés."), 0.1f, Wait));
		Assert.True(Shown("Information"));
		foreach (string to in new[] { "ann@telletia.test", "bob@telletia.test" }) {
			Texture2D got = new Texture2D(1, 1, TextureFormat.RGB24, false);
			Assert.True(got.LoadImage(File.ReadAllBytes(Path.Combine(server.Outbox, to, "photo.jpg"))));
			// Pixel 5 is (1, 1). JPEG is lossy, so the red is checked within bounds, not exactly.
			Color32 c = got.GetPixels32()[5];
			Assert.True(got.width == 4 && got.height == 2 && c.r > 200 && c.g < 50 && c.b < 50);
		}
	}

	// The server's error answers: the share's error window (its Ok sends the message), the mail's failure list.
	[Fact]
	public void ServerErrorAnswersShowErrorWindows()
	{
		Serve();
		string empty = Path.Combine(dir, "empty.jpg");
		// An empty file, for which the server answers "no Image".
		File.WriteAllBytes(empty, new byte[0]);
		TelletiaUploadData up = Uploader(server.Url + "share");
		Receiver r = up.gameObject.AddComponent<Receiver>();
		up.sendMessageWhenDone = true;
		up.message = new SendMessageObject { target = up.transform, message = "Shared" };
		up.ShareImage("facebook", "Nothing", empty);
		Assert.True(Player.RunUntil(() => Shown("UNE ERREUR S'EST PRODUITE\nerror: no Image"), 0.1f, Wait));
		Player.Click("Ok");
		Player.Frame(0.02f);
		// Ok sends the message; no link is opened.
		Assert.Equal(new[] { "Shared" }, r.got);
		Assert.Empty(Player.OpenedUrls);
		up.adress = server.Url + "mail";
		up.SendEmailList(new List<string> { "ann@telletia.test", "nobody" }, "p.jpg", new Texture2D(2, 2, TextureFormat.RGB24, false));
		Assert.True(Player.RunUntil(() => Shown("Erreur"), 0.1f, Wait));
		Assert.True(Shown("L'envoi a échoué pour ces adresses:\nnobody\n"));
		// Only the address the server accepted gets an outbox folder.
		Assert.Equal(new[] { "ann@telletia.test" }, Directory.GetDirectories(server.Outbox).Select(Path.GetFileName));
		Assert.True(File.Exists(Path.Combine(server.Outbox, "ann@telletia.test", "p.jpg")));
	}
}
