using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

// The device and GPS jobs: webcam background, GPS managers, GPS calibration, points of interest.
public class DeviceTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test gets its own folder, and Dispose
	/// deletes it.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "telletia-" + Guid.NewGuid().ToString("N"));

	public DeviceTests()
	{
		// The Player, GUI and Input state is static and shared by all tests, so each test starts
		// from a reset.
		Player.Reset();
	}

	public void Dispose()
	{
		// no script threw nor logged an error (a message without receiver, say)
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("[Exception]") || l.StartsWith("[Error]"));
		// Only tests that wrote PNGs create the folder.
		if (Directory.Exists(dir))
			Directory.Delete(dir, true);
	}

	// Records the messages its object receives.
	public class Receiver : MonoBehaviour
	{
		public List<string> got = new List<string>();

		/// <summary>
		/// Private and never called directly: SendMessage reaches it by name, so renaming it breaks
		/// PoiShowsAndHides.
		/// </summary>
		void Open(string arg) { got.Add("Open " + arg); }
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance)
	{
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", got " + actual);
	}

	static TextAsset Text(string text)
	{
		return new TextAsset { text = text };
	}

	/// <summary>
	/// Components added to an inactive object wait to wake until SetActive(true), so the test sets
	/// their fields first.
	/// </summary>
	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	// A message by name with its argument, as a web page or a plug-in sends it.
	static void Send(Component c, string message, object value)
	{
		// RequireReceiver logs an error when nothing answers, and Dispose fails the test on it.
		c.SendMessage(message, value, SendMessageOptions.RequireReceiver);
	}

	static bool Shows(string text)
	{
		return Player.Drawn.Exists(d => d.Text == text);
	}

	// Holds the mouse on a GUI point for that many half-second frames, then lets go.
	static void Hold(float x, float y, int frames)
	{
		// Input.mousePosition has y up from the bottom, while GUI points have y down, so y is
		// flipped against the screen height.
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		Input.SetMouseButton(0, true);
		// Each held frame is a Repaint with the button down: 4 frames of 0.5 s give 2 s of
		// holding, and the release frame adds none.
		for (int i = 0; i < frames; i++)
			Player.Frame(0.5f);
		Input.SetMouseButton(0, false);
		Player.Frame(0.5f);
	}

	static void ClickAndRun(string text)
	{
		// Click(text) takes its point from the last Repaint, so the control must already have been
		// drawn.
		Player.Click(text);
		Player.Frame(0.5f);
		Player.Frame(0.5f);
	}

	// A video background in front of the main camera, on a renderer with a material.
	static TelletiaVideoBackground Video(out Camera camera)
	{
		GameObject cam = new GameObject("camera");
		cam.tag = "MainCamera";
		camera = cam.AddComponent<Camera>();
		GameObject go = Inactive("video");
		go.transform.parent = cam.transform;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
		TelletiaVideoBackground video = go.AddComponent<TelletiaVideoBackground>();
		go.SetActive(true);
		Player.Frame(0.02f);
		Player.Frame(0.02f);
		return video;
	}

	static Color32[] Pixels(byte g)
	{
		// There are 48 pixels for the 8x6 frames. Red is the index, so a grabbed pixel shows where
		// it came from (pixel 47 has red 47), and g tells the two cameras apart.
		Color32[] frame = new Color32[48];
		for (int i = 0; i < frame.Length; i++)
			frame[i] = new Color32((byte)i, g, 20, 30);
		return frame;
	}

	// A front-facing webcam's 8x6 frame fills a perspective camera in landscape, then an
	// orthographic one in portrait; grabCam copies the frame.
	[Fact]
	public void VideoBackgroundFillsTheCamera()
	{
		Screen.SetResolution(800, 480, true);
		WebCamTexture.devices = new[] { new WebCamDevice { name = "front", isFrontFacing = true } };
		WebCamTexture.SetFrame("front", 8, 6, Pixels(10));
		Camera camera;
		TelletiaVideoBackground video = Video(out camera);
		// 990 ahead (far plane x 0.99); 8x6 is taller than 800x480, so it takes the width:
		// half width 990 tan 30° x 800 / 480 = 952.63, height x 6 / 8
		Transform t = video.transform;
		Near(new Vector3(0, 0, 990), t.localPosition, 0.01f);
		Near(new Vector3(952.63f, 952.63f, 714.47f), t.localScale, 0.05f);
		// laid facing the camera and turned half a turn for the front camera, its u mirrored
		Near(new Vector3(-1, 0, 0), t.localRotation * Vector3.right, 1e-4f);
		Near(new Vector3(0, -1, 0), t.localRotation * new Vector3(0, 0, 1), 1e-4f);
		Assert.Equal(1f, video.GetComponent<MeshFilter>().mesh.uv[0].x);
		Assert.IsType<WebCamTexture>(video.renderer.material.mainTexture);

		// portrait, orthographic: the frame's width runs up the screen and fills its height (size 1)
		camera.orthographic = true;
		Screen.SetResolution(480, 800, true);
		Screen.orientation = ScreenOrientation.Portrait;
		Player.Frame(0.02f);
		Assert.Equal(1f, camera.orthographicSize);
		Near(new Vector3(1, 1, 0.75f), t.localScale, 1e-4f);
		Near(new Vector3(0, 1, 0), t.localRotation * Vector3.right, 1e-4f);

		Texture2D grab = video.grabCam();
		Assert.Equal(8, grab.width);
		Assert.Equal(6, grab.height);
		Color32 p = grab.GetPixels32()[47];
		// The grab keeps r, g and b, but its alpha is 255, not the 30 given.
		Assert.Equal(new byte[] { 47, 10, 20, 255 }, new[] { p.r, p.g, p.b, p.a });

		// a 16x9 frame, across the screen's width in portrait: the view's width is the frame's height
		WebCamTexture.SetFrame("front", 16, 9, new Color32[144]);
		Player.Frame(0.02f);
		// 800 / 480 x 9 / 16 = 0.9375.
		Assert.Equal(800f / 480 * 9 / 16, camera.orthographicSize, 4);
		// landscape, perspective: wider than the screen, it takes the view's height (990 tan 30°)
		camera.orthographic = false;
		Screen.SetResolution(800, 480, true);
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Player.Frame(0.02f);
		// 16x9 (1.78) is wider than 800x480 (1.67): the height 571.58 fills the view, and the
		// width is 571.58 x 16 / 9 = 1016.14.
		Near(new Vector3(1016.14f, 1016.14f, 571.58f), t.localScale, 0.05f);
	}

	// ChangeWebcam moves to the back camera (neither turned nor mirrored, its frame grabbed);
	// disabling stops the feed (grabCam gives nothing), enabling plays it again.
	[Fact]
	public void VideoBackgroundChangesAndStopsTheWebcam()
	{
		WebCamTexture.devices = new[] { new WebCamDevice { name = "front", isFrontFacing = true }, new WebCamDevice { name = "back" } };
		WebCamTexture.SetFrame("front", 8, 6, Pixels(10));
		WebCamTexture.SetFrame("back", 8, 6, Pixels(99));
		Camera camera;
		TelletiaVideoBackground video = Video(out camera);
		video.ChangeWebcam();
		Player.Frame(0.02f);
		Player.Frame(0.02f);
		Player.Frame(0.02f);
		Near(Vector3.right, video.transform.localRotation * Vector3.right, 1e-4f);
		Assert.Equal(0f, video.GetComponent<MeshFilter>().mesh.uv[0].x);
		Assert.Equal(99, video.grabCam().GetPixels32()[0].g);
		video.enabled = false;
		Assert.Null(video.grabCam());
		video.enabled = true;
		Assert.NotNull(video.grabCam());
	}

	GpsManager Gps(Transform target)
	{
		GameObject go = Inactive("gps");
		GpsManager gps = go.AddComponent<GpsManager>();
		// The test only starts the object after these are all set, so autoStart takes effect when
		// it wakes.
		gps.autoStart = true;
		gps.gpsTarget = target;
		// the reference, 48.84375 N 2.34375 E, is at X 600532.01, Y 2427266.05 in Lambert II étendu
		gps.gpsMainCoord = new Vector2(48.84375f, 2.34375f);
		gps.gpsMainAltitude = 35;
		gps.sceneMainCoord = new Vector3(100, 5, -50);
		gps.windowErrorTitle = Text("Error");
		gps.windowWarningTitle = Text("Warning");
		gps.serviceErrorMessage = Text("No location");
		gps.timeoutErrorMessage = Text("Timed out");
		gps.distanceWarningMessage = Text("Too far");
		gps.signalWarningMessage = Text("Weak signal");
		return gps;
	}

	// The Eiffel tower's fix (X 596916.0, Y 2428885.8) less the reference, plus sceneMainCoord;
	// 3.85 km from the scene's origin, past warningDistance (2 km), so the distance warning shows.
	[Fact]
	public void GpsManagerPlacesTheTargetInLambert()
	{
		Input.location.lastData = new LocationInfo { latitude = 48.8583f, longitude = 2.2945f, altitude = 40 };
		Transform target = new GameObject("target").transform;
		Gps(target).gameObject.SetActive(true);
		Player.Frame(1f);
		Player.Frame(1f);
		Assert.Equal(LocationServiceStatus.Running, Input.location.status);
		// to half a metre: the code turns degrees to radians and keeps the metres in floats
		Near(new Vector3(100 - 3616.01f, 5 + 40 - 35, -50 + 1619.75f), target.position, 0.5f);
		Assert.True(MyGuiWindowManager.instance.isWindowVisible(100));
		Assert.True(Shows("Too far"));
	}

	// Locally placed without altitude; the debug panel; the accuracy warning waits for the distance
	// one (shown at 1 s) to close, and the distance one comes back at the first frame after 60 s more.
	[Fact]
	public void GpsWarningsRepeatAfterTheirTime()
	{
		Input.location.lastData = new LocationInfo { latitude = 48.8583f, longitude = 2.2945f, altitude = 40, horizontalAccuracy = 80 };
		Transform target = new GameObject("target").transform;
		target.parent = new GameObject("parent").transform;
		target.parent.position = new Vector3(0, 100, 0);
		GpsManager gps = Gps(target);
		gps.useLocalDisplacement = true;
		gps.useGpsAltitude = false;
		gps.showDebugInfo = true;
		gps.gameObject.SetActive(true);
		Player.Frame(1f);
		// With useGpsAltitude off, y stays 0, and the position is local to the parent at height
		// 100.
		Near(new Vector3(100 - 3616.01f, 0, -50 + 1619.75f), target.localPosition, 0.5f);
		Assert.Contains(Player.Drawn, d => d.Text.StartsWith("GPS state  OK"));
		Assert.True(Shows("Too far"));
		ClickAndRun("Ok");
		Assert.True(Shows("Weak signal"));
		ClickAndRun("Ok");
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		Assert.True(Player.RunUntil(() => MyGuiWindowManager.instance.isAnyWindowVisible(), 1f, 100));
		Assert.Equal(61f, Time.time);
		Assert.True(Shows("Too far"));
	}

	// Held at Initializing past activationTimeout (3 s), the timeout window; a location the user
	// has not enabled, the service-error window, from either manager.
	[Fact]
	public void GpsStartFailuresShowTheirWindows()
	{
		Input.location.holdInitializing = true;
		Transform target = new GameObject("target").transform;
		target.position = new Vector3(1, 2, 3);
		GpsManager gps = Gps(target);
		gps.activationTimeout = 3;
		gps.gameObject.SetActive(true);
		Player.Frame(1f);
		Player.Frame(1f);
		// At 2 s the 3 s timeout has not yet passed; the third frame reaches it.
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		Player.Frame(1f);
		Assert.True(Shows("Timed out"));
		Assert.Equal(LocationServiceStatus.Initializing, Input.location.status);
		// The tolerance is 0 because a failed start must leave the target untouched.
		Near(new Vector3(1, 2, 3), target.position, 0);
		ClickAndRun("Ok");

		Input.location.holdInitializing = false;
		Input.location.isEnabledByUser = false;
		gps.StartGPS();
		Player.Frame(1f);
		Assert.True(Shows("No location"));
		ClickAndRun("Ok");
		// From here only the GpsManagerDist drives the target and the windows.
		UnityEngine.Object.Destroy(gps.gameObject);
		GpsManagerDist dist = GpsDist(target);
		Player.Frame(1f);
		Assert.True(Shows("No location"));
		// positioning asked for then starts no new tries (they would pile up and soon wait past
		// the warning time): Ok closes the window for good
		dist.EnableGPSPositionning();
		ClickAndRun("Ok");
		for (int i = 0; i < 12; i++)
			Player.Frame(1f);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
	}

	// A ground box whose top is at y = -3, and a GpsManagerDist started on it.
	GpsManagerDist GpsDist(Transform target)
	{
		GameObject ground = new GameObject("ground");
		ground.transform.position = new Vector3(0, -4, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(2000, 2, 2000);
		GameObject go = Inactive("gpsDist");
		GpsManagerDist gps = go.AddComponent<GpsManagerDist>();
		gps.m_b_AutoStart = true;
		gps.m_T_GPSTarget = target;
		gps.windowErrorTitle = Text("Error");
		gps.windowWarningTitle = Text("Warning");
		gps.serviceErrorMessage = Text("No location");
		gps.distanceWarningMessage = Text("Too far");
		gps.signalWarningMessage = Text("Weak signal");
		gps.initializationMessage = Text("Waiting");
		// Unlike Gps, this wakes the manager here, so fields the caller sets afterwards come after
		// it has woken.
		go.SetActive(true);
		return gps;
	}

	// At the equator 1/1024° is 6372797.56 x π / 180 / 1024 = 108.619 m either way, so the fix
	// (1/1024° N, 1 + 1/512° E) from the reference (0, 1) is 217.239 m east, 108.619 m north;
	// then the messages a web page sends: a fix by coordinates, the eye height.
	[Fact]
	public void GpsManagerDistPlacesByHaversine()
	{
		Input.location.lastData = new LocationInfo { latitude = 0.0009765625f, longitude = 1.001953125f };
		Transform target = new GameObject("target").transform;
		GpsManagerDist gps = GpsDist(target);
		// The reference is given as "latitude longitude", separated by a space.
		Send(gps, "SetReferencePositionParameters", "0 1");
		Player.Frame(1f);
		Player.Frame(1f);
		// clamped onto the ground: 1.65 above its top
		Near(new Vector3(217.239f, -1.35f, 108.619f), target.position, 0.005f);
		Send(gps, "SetGPSPositionFromGPSCoords", "0.0009765625 1");
		Player.Frame(0.1f);
		// The new fix has the reference's longitude, so x is 0 and only the 108.619 m north
		// remains.
		Near(new Vector3(0, -1.35f, 108.619f), target.position, 0.005f);
		Send(gps, "SetReferenceHeight", "2");
		Player.Frame(0.1f);
		// An eye height of 2 over the ground's top at -3 gives y = -1.
		Near(new Vector3(0, -1, 108.619f), target.position, 0.005f);
		// altitude calibration: the target's height is minus the GPS height given
		Send(gps, "CalibrateGPSAltitude", true);
		Send(gps, "SetGPSHeight", -2.5f);
		Player.Frame(0.1f);
		Near(new Vector3(0, 2.5f, 108.619f), target.position, 0.005f);
		// a height in a comma-decimal locale; disabled, enabled without auto start, positioning
		// on: the GPS starts again
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		// The final y of 1.5 needs "1.5" read the same under fr-FR, where the decimal mark is a
		// comma.
		Send(gps, "SetReferenceHeight", "1.5");
		// The culture is restored at once, so later parsing and the asserts run under the usual
		// culture.
		CultureInfo.CurrentCulture = culture;
		gps.enabled = false;
		gps.m_b_AutoStart = false;
		gps.enabled = true;
		gps.EnableGPSPositionning();
		for (int i = 0; i < 3; i++)
			Player.Frame(1f);
		Near(new Vector3(217.239f, 1.5f, 108.619f), target.position, 0.005f);
	}

	// Demo mode takes the reference from the user's first fix; a fix 1/1024° north of it is then
	// 108.619 m north, past a 100 m warning distance.
	[Fact]
	public void GpsManagerDistDemoModeAndWarning()
	{
		Input.location.lastData = new LocationInfo { latitude = 48.84375f, longitude = 2.34375f };
		Transform target = new GameObject("target").transform;
		GpsManagerDist gps = GpsDist(target);
		gps.m_b_ShowDistanceWarning = true;
		gps.m_f_WarningDistance = 100;
		gps.SendMessage("SetDemoMode");
		Player.Frame(1f);
		Player.Frame(1f);
		// The first fix became the reference, so x and z are 0.
		Near(new Vector3(0, -1.35f, 0), target.position, 0.005f);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
		// 48.84375 + 1/1024 = 48.8447265625, which is 108.619 m north of the reference.
		Input.location.lastData = new LocationInfo { latitude = 48.8447265625f, longitude = 2.34375f };
		Player.Frame(1f);
		Near(new Vector3(0, -1.35f, 108.619f), target.position, 0.005f);
		Assert.True(Shows("Too far"));
	}

	// The calibration as its scene holds it: arrows at the lower right (300x300, so the up arrow is
	// centred at (650, 350) and the right one at (750, 450)), a menu whose items send the modes,
	// a 360 camera looking east.
	CustomGpsBehaviour Calibration(NavManager nav)
	{
		GameObject cam = new GameObject("camera360");
		cam.transform.rotation = Quaternion.Euler(0, 90, 0);
		GameObject go = Inactive("calibration");
		CustomGpsBehaviour custom = go.AddComponent<CustomGpsBehaviour>();
		ScreenArrowsGui arrows = go.AddComponent<ScreenArrowsGui>();
		arrows.useProgressiveAxis = false;
		arrows.aera = new TelletiaUiRect { size = new Vector2(300, 300), uiAnchor = TextAnchor.LowerRight };
		// The arrows start disabled; the calibration turns them on when its modes need them.
		arrows.enabled = false;
		MainMenuSimple menu = go.AddComponent<MainMenuSimple>();
		// The array holds pairs of a label and the message its menu item sends.
		string[] items = { "Position", "SetGpsPositionMode", "Height", "SetGpsHauteurMode", "Rotation", "SetGpsRotationMode", "Done", "SetGpsDone" };
		menu.verticalItems = new MainMenuItem[4];
		for (int i = 0; i < 4; i++)
			menu.verticalItems[i] = new MainMenuItem { itemContent = new GUIContent(items[2 * i]), groupButton = 0,
				message = new SendMessageObject { target = go.transform, message = items[2 * i + 1] } };
		custom.manager = nav;
		custom.camera360 = cam.AddComponent<Camera>();
		custom.customGpsStartPoint = new GameObject("start").transform;
		custom.arGameObject = new GameObject("model").transform;
		custom.gpsMenu = menu;
		custom.arrows = arrows;
		custom.windowTitle = Text("GPS");
		custom.restoreSettingMsg = Text("Restore?");
		go.SetActive(true);
		return custom;
	}

	// The up arrow held 2 s at 1 m/s moves the start point 2 m along the 360 camera (east),
	// then 1 s at 0.5 m/s raises it 0.5 m, the right one held 1 s at 10°/s turns the model 10°;
	// Done saves them; back in GPS mode after leaving it, the Yes of the restore window brings them back.
	[Fact]
	public void GpsCalibrationIsSavedAndRestored()
	{
		NavManager nav = new GameObject("nav").AddComponent<NavManager>();
		CustomGpsBehaviour custom = Calibration(nav);
		custom.SetGpsMode();
		Player.Frame(0.5f);
		ClickAndRun("Set On");
		ClickAndRun("Position");
		// Four frames of 0.5 s are 2 s at 1 m/s, which gives 2 m along the camera as it looks
		// east, so +x.
		Hold(650, 350, 4);
		ClickAndRun("Height");
		// Two frames are 1 s at 0.5 m/s, which gives 0.5 m up.
		Hold(650, 350, 2);
		ClickAndRun("Rotation");
		// Two frames are 1 s at 10°/s, which gives 10°.
		Hold(750, 450, 2);
		ClickAndRun("Done");
		Near(new Vector3(2, 0.5f, 0), custom.customGpsStartPoint.localPosition, 1e-4f);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Custom_gpsPositionY"), 4);
		Assert.Equal(10f, PlayerPrefs.GetFloat("Custom_gpsCustomRotation"), 3);

		// Leaving GPS mode disables the calibration and puts the start point back to zero; only
		// the restore window brings the saved values back.
		nav.State = NavManager.NavState.none;
		Player.Frame(0.5f);
		Assert.False(custom.enabled);
		Near(Vector3.zero, custom.customGpsStartPoint.localPosition, 1e-6f);
		custom.SetGpsMode();
		Player.Frame(0.5f);
		ClickAndRun("Yes");
		Near(new Vector3(2, 0.5f, 0), custom.customGpsStartPoint.localPosition, 1e-4f);
		Assert.Equal(10f, custom.arGameObject.localRotation.eulerAngles.y, 3);
		Assert.False(MyGuiWindowManager.instance.isAnyWindowVisible());
	}

	// A 2x1 PNG at dir/poi/<name>.png.
	void Png(string name)
	{
		Directory.CreateDirectory(Path.Combine(dir, "poi"));
		using (FileStream f = File.Create(Path.Combine(dir, "poi", name + ".png")))
			new ImageWriter().WritePng(new byte[8], 2, 1, ColorComponents.RedGreenBlueAlpha, f);
	}

	// The point at (10, 0, 0); the main camera gives way to the 360 camera there; one active
	// pastille, turned 90° right and 5 away, lands at (15, 0, 0) with its texture and click
	// message; the target's materials get their textures from Resources; the hide button undoes it.
	[Fact]
	public void PoiShowsAndHides()
	{
		Png("wall");
		Png("floor");
		Resources.root = dir;
		GameObject main = new GameObject("main");
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		GameObject cam = new GameObject("camera360");
		cam.AddComponent<Camera>();
		// A mask of -1 has every bit set, so every layer can be hit.
		cam.AddComponent<ClickManager>().mask = -1;
		// The 360 camera looks east (+x), which is where the pastille is placed.
		cam.transform.rotation = Quaternion.Euler(0, 90, 0);
		cam.SetActive(false);
		GameObject point = new GameObject("point");
		point.transform.position = new Vector3(10, 0, 0);
		MeshRenderer walls = point.AddComponent<MeshRenderer>();
		walls.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) { name = "wall" }, new Material(Shader.Find("Diffuse")) { name = "floor" } };
		Receiver receiver = new GameObject("receiver").AddComponent<Receiver>();
		GameObject pastille = new GameObject("pastille");
		pastille.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		pastille.AddComponent<BoxCollider>();
		pastille.AddComponent<ClickListener>();
		Texture2D dot = new Texture2D(1, 1, TextureFormat.RGB24, false) { name = "dot" };

		GameObject go = Inactive("poi");
		PoiBehaviour poi = go.AddComponent<PoiBehaviour>();
		poi.camera360 = cam.GetComponent<Camera>();
		poi.target = point.transform;
		poi.defaultPastille = pastille;
		poi.disableMainCamera = true;
		poi.useResourceLoad = true;
		poi.resourcePath = "poi";
		poi.ShowHideButton = true;
		poi.buttonContent = new GUIContent("Back");
		poi.pastilleItems = new[] {
			new PastilleItem { horizontalInclination = 90, distanceFromCenter = 5, texture = dot,
				messages = new[] { new SendMessageObject { target = receiver.transform, message = "Open", param = "hall" } } },
			new PastilleItem { isActive = false } };
		go.SetActive(true);
		Player.Frame(0.1f);
		poi.ShowPoi();
		Player.Frame(0.1f);
		Player.Frame(0.1f);
		Assert.True(poi.isOn);
		Assert.False(main.activeSelf);
		Assert.True(cam.activeSelf);
		Near(new Vector3(10, 0, 0), cam.transform.position, 1e-5f);
		Transform placed = Assert.Single(go.transform.Cast<Transform>());
		// The point at x 10 plus 5 along the camera's view gives x 15.
		Near(new Vector3(15, 0, 0), placed.position, 1e-4f);
		Assert.Same(dot, placed.renderer.material.mainTexture);
		Assert.Equal(new[] { "wall", "floor" }, Array.ConvertAll(walls.sharedMaterials, m => m.mainTexture.name));

		// a tap in the middle of the screen hits the pastille
		Input.SetTouches(new Touch { tapCount = 1, phase = TouchPhase.Ended, position = new Vector2(400, 300) });
		Player.Frame(0.1f);
		Assert.Equal(new[] { "Open hall" }, receiver.got);

		ClickAndRun("Back");
		Assert.False(poi.isOn);
		Assert.True(main.activeSelf);
		Assert.False(cam.activeSelf);
		Assert.Empty(go.transform.Cast<Transform>());
		Assert.All(walls.sharedMaterials, m => Assert.Null(m.mainTexture));

		// shown and hidden on a target without renderer, then on the point with its textures at
		// the root of Resources (an empty path): they load
		poi.target = new GameObject("bare").transform;
		poi.ShowPoi();
		Player.Frame(0.1f);
		Player.Frame(0.1f);
		poi.HidePoi();
		Player.Frame(0.1f);
		poi.target = point.transform;
		poi.resourcePath = "";
		// With an empty resourcePath, the textures are looked up at the Resources root itself.
		Resources.root = Path.Combine(dir, "poi");
		poi.ShowPoi();
		Player.Frame(0.1f);
		Player.Frame(0.1f);
		Assert.Equal(new[] { "wall", "floor" }, Array.ConvertAll(walls.sharedMaterials, m => m.mainTexture.name));
	}

	// The arrows stay within their limits: radius 1, height 0.75 (the collision mesh offset when
	// clamped to it), 5° and, turning left, -5°; Done saves the offset as the height; No resets it
	// all and opens the menu.
	[Fact]
	public void GpsCalibrationLimitsAndNo()
	{
		NavManager nav = new GameObject("nav").AddComponent<NavManager>();
		nav.clampGpsToCollisionMesh = true;
		CustomGpsBehaviour custom = Calibration(nav);
		custom.gpsPositionRaduisLimit = 1;
		custom.gpsHauteurLimit = new Limit(-1, 0.75f);
		custom.gpsRotationLimit = new Limit(-5, 5);
		custom.SetGpsMode();
		Player.Frame(0.5f);
		ClickAndRun("Set On");
		custom.SetGpsPositionMode();
		// 2 s at 1 m/s would give 2 m; the radius limit stops it at 1.
		Hold(650, 350, 4);
		custom.SetGpsHauteurMode();
		// 2 s at 0.5 m/s would give 1 m; the height limit stops it at 0.75, and the value goes to
		// the mesh offset.
		Hold(650, 350, 4);
		custom.SetGpsRotationMode();
		// 2 s at 10°/s would give 20°; the limit stops it at 5.
		Hold(750, 450, 4);
		Near(new Vector3(1, 0, 0), custom.customGpsStartPoint.localPosition, 1e-4f);
		Assert.Equal(0.75f, nav.meshHeightOffset);
		Assert.Equal(5f, custom.arGameObject.localRotation.eulerAngles.y, 3);
		// (550, 450) is the left arrow. 3 s turns the model 30° left from 5°, which is stopped at
		// -5°, read back as 355.
		Hold(550, 450, 6);
		Assert.Equal(355f, custom.arGameObject.localRotation.eulerAngles.y, 3);
		Hold(750, 450, 4);
		// SetGpsDone is called directly, without the menu.
		custom.SetGpsDone();
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("Custom_gpsPositionY"));

		custom.SetGpsMode();
		Player.Frame(0.5f);
		ClickAndRun("No");
		Near(Vector3.zero, custom.customGpsStartPoint.localPosition, 1e-6f);
		Assert.Equal(0f, nav.meshHeightOffset);
		Assert.Equal(0f, custom.arGameObject.localRotation.eulerAngles.y, 3);
		Assert.True(custom.gpsMenu.IsOpened());
	}
}
