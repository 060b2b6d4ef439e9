using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The interaction and animation jobs, driven through the engine stand-in's Player.
public class InteractionTests : IDisposable
{
	public InteractionTests()
	{
		Player.Reset();
	}

	// No script may have thrown during the test.
	public void Dispose()
	{
		// Script exceptions show up in the log with this prefix; checking here fails any test that
		// logged one.
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("[Exception]"));
	}

	// Records the messages its object receives.
	class Receiver : MonoBehaviour
	{
		public List<string> got = new List<string>();
		void A() { got.Add("A"); }
		void B() { got.Add("B"); }
		void Arg(string s) { got.Add("Arg " + s); }
	}

	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static Receiver Target()
	{
		return new GameObject("target").AddComponent<Receiver>();
	}

	static SendMessageObject Msg(Receiver r, string message)
	{
		return new SendMessageObject { target = r.transform, message = message, param = "" };
	}

	static void Run(int frames)
	{
		// Each frame is 0.25 s, so Run(4) is one second; the timings in the comments below count
		// in these steps.
		for (int i = 0; i < frames; i++)
			Player.Frame(0.25f);
	}

	static void AssertRot(Quaternion expected, Quaternion actual)
	{
		float angle = Quaternion.Angle(expected, actual);
		Assert.True(angle < 0.1f, "off by " + angle + " degrees: " + actual.eulerAngles);
	}

	static ClickListener Clickable(Vector3 at, Receiver r, string argument)
	{
		// Built inactive so the listener's items are set before the object wakes; most helpers and
		// tests set fields the same way before activating.
		GameObject go = Inactive("box " + argument);
		go.transform.position = at;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		ClickListener l = go.AddComponent<ClickListener>();
		l.items = new[] { new ClickListenerItem { target = r.transform, message = "Arg", argument = argument } };
		go.SetActive(true);
		return l;
	}

	// The tap at (600, 300) casts along (0.385, 0, 1) (fov 60, aspect 4:3): the box at x 3.85, z 10 is hit.
	[Fact]
	public void TapSendsTheHitListenersMessages()
	{
		Receiver r = Target();
		GameObject cam = Inactive("camera");
		// Mask 1 is the bit of layer 0, the layer new objects start on.
		cam.AddComponent<ClickManager>().mask = 1;
		cam.SetActive(true);
		Clickable(new Vector3(0, 0, 10), r, "centre");
		ClickListener right = Clickable(new Vector3(3.85f, 0, 10), r, "right");
		Touch tap = new Touch { position = new Vector2(600, 300), tapCount = 1, phase = TouchPhase.Began };
		Input.SetTouches(tap);
		Player.Frame(0.02f);
		// Nothing is sent while the touch has only begun; the message comes when it ends.
		Assert.Empty(r.got);
		tap.phase = TouchPhase.Ended;
		Input.SetTouches(tap);
		Player.Frame(0.02f);
		Assert.Equal(new[] { "Arg right" }, r.got);
		// With the hit box's renderer off, the same tap sends nothing more.
		right.renderer.enabled = false;
		Input.SetTouches(tap);
		Player.Frame(0.02f);
		Assert.Single(r.got);
	}

	[Fact]
	public void EnableObjectSwitchesItsTargets()
	{
		GameObject a = new GameObject("a"), b = Inactive("b"), go = Inactive("switch");
		go.AddComponent<EnableObject>().targets = new[] { a, b };
		go.SetActive(true);
		go.transform.SendMessage("Toggle");
		Assert.False(a.activeSelf);
		Assert.True(b.activeSelf);
		go.transform.SendMessage("SetEnable");
		Assert.True(a.activeSelf && b.activeSelf);
		go.transform.SendMessage("SetDisable");
		Assert.False(a.activeSelf || b.activeSelf);
	}

	// Started at 0.25 s, Next runs at 0.75 s.
	[Fact]
	public void GotoNextRunsItsCommandsAfterItsDelay()
	{
		Receiver r = Target();
		GameObject on = Inactive("on"), off = new GameObject("off"), parent = new GameObject("parent"), child = new GameObject("child");
		child.transform.parent = parent.transform;
		GameObject go = Inactive("next");
		GotoNextBehaviour next = go.AddComponent<GotoNextBehaviour>();
		next.autoStart = next.autoDisable = next.sendMessageWhenDone = true;
		next.delay = 0.5f;
		next.message = Msg(r, "A");
		next.commands = new[] {
			new GotoNextItem { target = on, action = GotoNextItem.gotoAction.Enable },
			new GotoNextItem { target = off, action = GotoNextItem.gotoAction.Disable },
			new GotoNextItem { target = parent, action = GotoNextItem.gotoAction.DisableChild } };
		go.SetActive(true);
		// Two frames reach 0.5 s, short of the 0.75 s start.
		Run(2);
		Assert.False(on.activeSelf);
		Assert.Empty(r.got);
		Run(1);
		// DisableChild turns off the children, not the parent; autoDisable switches the
		// behaviour's own object off.
		Assert.True(on.activeSelf && parent.activeSelf);
		Assert.False(off.activeSelf || child.activeSelf || go.activeSelf);
		Assert.Equal(new[] { "A" }, r.got);
	}

	// Starts at 0.5 s, stops by itself 1 s later with its messages; later started again, stopped and cleared.
	[Fact]
	public void ParticlesStartLateStopByThemselvesAndOnDemand()
	{
		Receiver r = Target();
		GameObject go = Inactive("fx");
		GameObject child = new GameObject("sparks");
		child.transform.parent = go.transform;
		ParticleSystem sparks = child.AddComponent<ParticleSystem>();
		ParticuleSystemController fx = go.AddComponent<ParticuleSystemController>();
		fx.autoStart = fx.autoStop = fx.sendMessagesOnAutoStop = fx.sendMessagesOnStop = true;
		fx.delay = 0.5f;
		fx.autoStopDelay = 1f;
		fx.autoStopMessages = new[] { Msg(r, "A") };
		fx.messages = new[] { Msg(r, "B") };
		go.SetActive(true);
		// The test adds no ParticleSystem to this object; the one found here comes with the
		// controller.
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		Run(1);
		Assert.False(ps.isPlaying);
		Run(1);
		Assert.True(ps.isPlaying && sparks.isPlaying);
		// Started at 0.5 s, auto stop is due at 1.5 s, the sixth frame; after five frames (1.25 s)
		// it still plays.
		Run(3);
		Assert.Empty(r.got);
		Run(1);
		Assert.False(ps.isPlaying || sparks.isPlaying);
		Assert.Equal(new[] { "A" }, r.got);
		// A manual start waits the same 0.5 s delay.
		go.transform.SendMessage("StartEmissionDelayed");
		Run(1);
		Assert.False(ps.isPlaying);
		Run(1);
		Assert.True(ps.isPlaying);
		go.transform.SendMessage("StopEmissionAndClear");
		Assert.False(ps.isPlaying || sparks.isPlaying);
		// Two more seconds, though auto stop is 1 s: no second "A" comes, so the manual stop ended
		// the auto stop too, adding only its own "B".
		Run(8);
		Assert.Equal(new[] { "A", "B" }, r.got);
	}

	static AudioClip Clip(string name, float length)
	{
		return new AudioClip { name = name, length = length };
	}

	// From 0.25 s, intro (1 s) then outro (2 s), then the message at 3.25 s.
	[Fact]
	public void PlayAudiosPlaysAllClipsThenSendsItsMessage()
	{
		GameObject go = Inactive("audio");
		PlayAudios audios = go.AddComponent<PlayAudios>();
		// The message has no target set, and the receiver sits on the audio object itself.
		Receiver r = go.AddComponent<Receiver>();
		audios.autoPlay = audios.sendMsgWhenDone = true;
		audios.delay = 0;
		audios.volume = 0.4f;
		audios.message.message = "A";
		audios.sources = new[] { Clip("intro", 1), Clip("outro", 2) };
		go.SetActive(true);
		Run(1);
		Assert.Equal("intro", go.GetComponent<AudioSource>().clip.name);
		Assert.Equal(0.4f, go.GetComponent<AudioSource>().volume);
		Assert.True(audios.IsPlaying());
		// At 1.25 s the 1 s intro is over and the outro is loaded.
		Run(4);
		Assert.Equal("outro", go.GetComponent<AudioSource>().clip.name);
		Run(7);
		Assert.True(audios.IsPlaying());
		Assert.Empty(r.got);
		// 0.25 + 1 + 2 = 3.25 s, the thirteenth frame.
		Run(1);
		Assert.False(audios.IsPlaying());
		Assert.Equal(new[] { "A" }, r.got);
		// Stop ends the sequence and its message: one message, then silence
		audios.PlayAllVideo();
		Run(2);
		// Stop(true) answers true while playing and sends the message itself; 3.5 s later the cut
		// sequence has sent no second one.
		Assert.True(audios.Stop(true));
		Run(14);
		Assert.False(audios.IsPlaying());
		audios.PlayCustomAudio(Clip("custom", 1));
		Run(2);
		// Stop(false) ends the custom clip without a message, hence still two.
		audios.Stop(false);
		Run(4);
		Assert.Equal(new[] { "A", "A" }, r.got);
		// a clip by id, a custom clip or play-all again ends the running sequence
		audios.PlayAllVideo();
		Run(1);
		audios.PlayAudioById(0);
		Run(4);
		// One second after PlayAudioById(0) the sequence would have moved to the outro; the intro
		// still being loaded shows it was cut.
		Assert.Equal("intro", go.GetComponent<AudioSource>().clip.name);
		audios.PlayAllVideo();
		Run(1);
		audios.PlayCustomAudio(Clip("custom", 1));
		Run(4);
		Assert.Equal("custom", go.GetComponent<AudioSource>().clip.name);
		audios.PlayAllVideo();
		Run(1);
		audios.PlayAllVideo();
		Run(14);
		Assert.Equal(new[] { "A", "A", "A", "A" }, r.got);
	}

	[Fact]
	public void PlayMobileVideosPlaysAllThenOneByIdAndACustomPath()
	{
		Receiver r = Target();
		GameObject go = Inactive("videos");
		PlayMobileVideos videos = go.AddComponent<PlayMobileVideos>();
		videos.autoPlay = videos.sendMsgWhenDone = true;
		videos.message = Msg(r, "A");
		videos.paths = new[] { "intro.mp4", "tour.mp4" };
		go.SetActive(true);
		// Nothing plays in the first 0.02 s frame; by the next frame both paths have played, in
		// order, and one message follows.
		Player.Frame(0.02f);
		Assert.Empty(Player.MoviesPlayed);
		Run(1);
		Assert.Equal(new[] { "intro.mp4", "tour.mp4" }, Player.MoviesPlayed);
		Assert.Equal(new[] { "A" }, r.got);
		videos.PlayVideoById(1);
		go.transform.SendMessage("PlayCustomVideo", "extra.mp4", SendMessageOptions.RequireReceiver);
		Assert.Equal(new[] { "intro.mp4", "tour.mp4", "tour.mp4", "extra.mp4" }, Player.MoviesPlayed);
		Assert.Equal(new[] { "A", "A" }, r.got);
	}

	// The link, made absolute, opens 0.5 s after the object is enabled.
	[Fact]
	public void WebLinkOpensAfterItsDelay()
	{
		Receiver r = Target();
		GameObject go = Inactive("link");
		WebLinkBehaviour link = go.AddComponent<WebLinkBehaviour>();
		link.autoStart = link.sendMessagesWhenDone = true;
		link.delay = 0.5f;
		link.myLink = "http://www.telletia.com";
		link.messages = new[] { Msg(r, "A"), Msg(r, "B") };
		go.SetActive(true);
		Run(1);
		Assert.Empty(Player.OpenedUrls);
		Run(1);
		// The opened address gains a trailing slash.
		Assert.Equal(new[] { "http://www.telletia.com/" }, Player.OpenedUrls);
		Assert.Equal(new[] { "A", "B" }, r.got);
	}

	// Escape asks first; No closes the window, Yes quits 0.05 s later.
	[Fact]
	public void ExitAsksBeforeQuitting()
	{
		GameObject go = Inactive("exit");
		AndroidExitBehaviour exit = go.AddComponent<AndroidExitBehaviour>();
		exit.askForConfirmation = true;
		exit.windowTitle = new TextAsset { text = "Exit" };
		exit.textMessage = new TextAsset { text = "Leave?" };
		go.SetActive(true);
		Player.Frame(0.02f);
		Input.PressKey(KeyCode.Escape);
		Player.Frame(0.02f);
		Assert.True(MyGuiWindowManager.instance.isWindowVisible(123));
		Player.Click("No");
		Player.Frame(0.02f);
		Assert.False(MyGuiWindowManager.instance.isWindowVisible(123));
		Input.PressKey(KeyCode.Escape);
		Player.Frame(0.02f);
		Player.Click("Yes");
		Player.Frame(0.02f);
		// 0.04 s after the frame that handles the click is short of 0.05 s; one more 0.02 s frame
		// passes it.
		Player.Frame(0.04f);
		Assert.False(Player.QuitRequested);
		Player.Frame(0.02f);
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void ExitQuitsAtOnceWithoutConfirmation()
	{
		new GameObject("exit").AddComponent<AndroidExitBehaviour>();
		// With askForConfirmation left at its default, Escape quits in the very next frame.
		Player.Frame(0.02f);
		Assert.False(Player.QuitRequested);
		Input.PressKey(KeyCode.Escape);
		Player.Frame(0.02f);
		Assert.True(Player.QuitRequested);
	}

	// Never sleep, then off; a 30 s timeout kept while enabled and the old one restored on disable.
	[Fact]
	public void SleepTimeIsSetThenRestored()
	{
		GameObject go = Inactive("sleep");
		go.AddComponent<TelletiaMobileSleepTimeBehaviour>();
		go.SetActive(true);
		// With no fields set, the behaviour picks never sleep and switches its own object off.
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.False(go.activeSelf);
		// The value in place before enabling, which restoring must bring back.
		Screen.sleepTimeout = 60;
		go = Inactive("sleep 30");
		TelletiaMobileSleepTimeBehaviour sleep = go.AddComponent<TelletiaMobileSleepTimeBehaviour>();
		sleep.useSleepTime = 30;
		sleep.autoDisable = false;
		sleep.restoreValueOnDisable = true;
		go.SetActive(true);
		Assert.Equal(30, Screen.sleepTimeout);
		go.SetActive(false);
		Assert.Equal(60, Screen.sleepTimeout);
	}

	static InertialMouvementUnit Imu()
	{
		GameObject go = Inactive("camera");
		InertialMouvementUnit imu = go.AddComponent<InertialMouvementUnit>();
		go.SetActive(true);
		return imu;
	}

	// Attitude = Euler(90,0,180) * gyro * Euler(0,0,180); the heading of a horizontal north vector
	// at yaw a (gravity down) is Euler(0,a,0). The first reading snaps the correction (over 45 degrees),
	// so the camera takes the heading; then the phone's roll of 30 degrees turns it about its view.
	[Fact]
	public void ImuFollowsTheGyroscopeFromTheCompassHeading()
	{
		SystemInfo.supportsGyroscope = true;
		InertialMouvementUnit imu = Imu();
		Input.compass.timestamp = 1;
		Input.compass.rawVector = new Vector3(1, 0, 0);
		Player.Frame(0.02f);
		Assert.True(Input.gyro.enabled);
		AssertRot(Quaternion.Euler(0, 90, 0), imu.transform.rotation);
		Input.gyro.attitude = Quaternion.Euler(0, 0, 30);
		Player.Frame(0.02f);
		AssertRot(Quaternion.Euler(0, 90, 30), imu.transform.rotation);
	}

	// A heading 20 degrees off moves the correction 3 % of the way per reading; inverted, the
	// rotation is the inverse; "None" on the debug panel leaves the attitude alone.
	[Fact]
	public void ImuSmoothsSmallCorrectionsInvertsAndTurnsCorrectionOff()
	{
		SystemInfo.supportsGyroscope = true;
		InertialMouvementUnit imu = Imu();
		imu.showDebugInfo = true;
		Input.compass.timestamp = 1;
		Input.compass.rawVector = new Vector3(1, 0, 0);
		Player.Frame(0.02f);
		// A new timestamp makes this a new reading.
		Input.compass.timestamp = 2;
		// Heading 110 against the current 90: 20 * 0.03 = 0.6, so 90.6, shown as -90.6 when
		// inverted.
		Input.compass.rawVector = new Vector3((float)Math.Sin(110 * Math.PI / 180), 0, (float)Math.Cos(110 * Math.PI / 180));
		imu.invertRotation = true;
		Player.Frame(0.02f);
		AssertRot(Quaternion.Euler(0, -90.6f, 0), imu.transform.rotation);
		imu.invertRotation = false;
		Assert.Contains(Player.Drawn, d => d.Text == "Current Mode :RAW_MAGNETOMETER");
		Player.Click("None");
		Player.Frame(0.02f);
		Input.gyro.attitude = Quaternion.Euler(0, 0, 30);
		Player.Frame(0.02f);
		AssertRot(Quaternion.Euler(90, 0, 30), imu.transform.rotation);
		Assert.Contains(Player.Drawn, d => d.Text == "Current Mode :NONE");
	}

	// Without a gyroscope: the sensor's (-80,0,0) gives Euler(10,0,0); the filter's first step moves
	// (0.5 * 10 / 15)^2 = 1/9 of the way; a big turn is taken at once (ratio clamped).
	[Fact]
	public void ImuFallsBackToTheOrientationSensorFilter()
	{
		InertialMouvementUnit imu = Imu();
		AndroidOrientationSensor sensor = imu.gameObject.AddComponent<AndroidOrientationSensor>();
		imu.androidImu = sensor;
		Player.Frame(0.02f);
		// No orientation reading yet, so the rotation stays at identity.
		AssertRot(Quaternion.identity, imu.transform.rotation);
		sensor.hasOrientation = true;
		sensor.orientation = new Vector3(-80, 0, 0);
		Player.Frame(0.02f);
		AssertRot(Quaternion.Euler(10f / 9, 0, 0), imu.transform.rotation);
		sensor.orientation = new Vector3(0, 120, 0);
		imu.invertRotation = true;
		Player.Frame(0.02f);
		AssertRot(Quaternion.Inverse(Quaternion.Euler(90, 120, 0)), imu.transform.rotation);
	}

	[Fact]
	public void GyroTouchSwitchFollowsTheNavigationMode()
	{
		NavManager nav = new GameObject("nav").AddComponent<NavManager>();
		BasicMenuButton menu = new GameObject("menu").AddComponent<BasicMenuButton>();
		GameObject cam = Inactive("camera");
		InertialMouvementUnit gyro = cam.AddComponent<InertialMouvementUnit>();
		gyro.enabled = false;
		TouchLook touch = cam.AddComponent<TouchLook>();
		GyroTouchSwitch sw = cam.AddComponent<GyroTouchSwitch>();
		sw.manager = nav;
		sw.gyro = gyro;
		sw.touch = touch;
		sw.menu = menu;
		cam.SetActive(true);
		Player.Frame(0.02f);
		// After the first frame neither the menu nor the gyroscope is on in the starting
		// navigation state.
		Assert.False(menu.enabled || gyro.enabled);
		nav.SetGpsMode();
		Player.Frame(0.02f);
		Assert.True(gyro.enabled);
		Assert.False(touch.enabled || menu.enabled);
		// The state is set directly; SetTouch then applies touch mode.
		nav.State = NavManager.NavState.poiMode;
		sw.SetTouch();
		Player.Frame(0.02f);
		Assert.True(menu.enabled && touch.enabled);
		Assert.False(gyro.enabled);
		// touch mode: a drag to the right turns the camera left, the second drag twice as far
		cam.transform.rotation = Quaternion.identity;
		// The heading grows toward +x, so a negative value is a turn left; second is the second
		// drag's own share.
		float first = Drag(cam, 40, 0), second = Drag(cam, 80, 0) - first;
		Assert.True(first < 0 && Math.Abs(second - 2 * first) < 1e-3f);
		// a drag up tilts it down, without roll
		Drag(cam, 0, 30);
		Assert.True(cam.transform.forward.y < 0);
		Assert.Equal(0f, cam.transform.right.y, 4);
	}

	// One frame of a one-finger drag; the object's heading after it (degrees, to the right).
	static float Drag(GameObject go, float x, float y)
	{
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(x, y) });
		Player.Frame(0.02f);
		// Clears the touches so later frames see no drag.
		Input.SetTouches();
		Vector3 f = go.transform.forward;
		return (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI);
	}

	static Animation Animated(string clip, float length, WrapMode wrap)
	{
		Animation anim = new GameObject("animated").AddComponent<Animation>();
		anim.AddClip(new AnimationClip { length = length }, clip);
		anim[clip].wrapMode = wrap;
		return anim;
	}

	// A looping 2 s clip, window (0.5, 1): in at 0.75 s, out at 1 s, in again at 2.75 s.
	[Fact]
	public void AnimMessageSenderSendsOnEnteringAndLeavingItsWindow()
	{
		Receiver r = Target();
		Animation anim = Animated("walk", 2, WrapMode.Loop);
		AnimMessageSenderMultiItem item = new AnimMessageSenderMultiItem { animationName = "walk", animationTarget = anim,
			target = r.transform, minimumTime = 0.5f, maximumTime = 1f, inMsg = "A", outMsg = "B" };
		anim.CrossFade("walk", 0);
		List<string> seen = new List<string>();
		for (int i = 0; i < 11; i++) {
			Run(1);
			// Check runs at (i + 1) * 0.25 s. At 0.5 s and 1 s the clip reads outside the window,
			// so both ends are open; 2.75 s is 0.75 s into the second loop.
			item.Check();
			seen.Add(string.Join("", r.got));
		}
		Assert.Equal(new[] { "", "", "A", "AB", "AB", "AB", "AB", "AB", "AB", "AB", "ABA" }, seen);
		item.StopCheck();
		Run(1);
		// At 3 s the clip time is 1, outside the window, but no message comes while checking is
		// stopped.
		item.Check();
		Assert.Equal(3, r.got.Count);
		item.StartCheck();
		// Once checking resumes, the held-back leave message is sent at once.
		item.Check();
		Assert.Equal(new[] { "A", "B", "A", "B" }, r.got);
	}

	// A camera at (10, 3, 0), rolled and pitched: the billboard at the origin turns upright to it;
	// the parallel one looks along the camera's back, upright, or with the camera's up when asked.
	[Fact]
	public void BillboardsFaceOrParallelTheCamera()
	{
		GameObject cam = Inactive("camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(10, 3, 0);
		cam.transform.rotation = Quaternion.Euler(30, 45, 20);
		cam.SetActive(true);
		GameObject facing = new GameObject("facing"), parallel = Inactive("parallel"), rolled = Inactive("rolled");
		facing.AddComponent<CameraFacingBillboard>();
		parallel.AddComponent<CameraFacingBillboardParallel>();
		rolled.AddComponent<CameraFacingBillboardParallel>().changeOnlyYaw = false;
		parallel.SetActive(true);
		rolled.SetActive(true);
		Player.Frame(0.02f);
		AssertRot(Quaternion.Euler(0, 90, 0), facing.transform.rotation);
		AssertRot(Quaternion.Euler(-30, 225, 0), parallel.transform.rotation);
		AssertRot(Quaternion.Euler(30, 45, 20) * Quaternion.Euler(0, 180, 0), rolled.transform.rotation);
	}

	// The target's right (-z when turned 90 degrees) becomes the follower's forward.
	[Fact]
	public void FollowTransformFollowsWithOffsetAndAxes()
	{
		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(1, 2, 3);
		target.transform.rotation = Quaternion.Euler(0, 90, 0);
		GameObject go = Inactive("follower");
		FollowTransform follow = go.AddComponent<FollowTransform>();
		follow.targetTransform = target.transform;
		follow.offset = new Vector3(0, 1, 0);
		follow.faceForward = true;
		follow.targetMatchAxis = FollowTransform.FaceAxis.Xforward_Yup;
		go.SetActive(true);
		Player.Frame(0.02f);
		Assert.Equal(new Vector3(1, 3, 3), go.transform.position);
		AssertRot(Quaternion.Euler(0, 180, 0), go.transform.rotation);
		target.transform.position = new Vector3(5, 0, 0);
		follow.targetMatchAxis = FollowTransform.FaceAxis.Yforward_Zup;
		follow.invertUpAxis = true;
		Player.Frame(0.02f);
		Assert.Equal(new Vector3(5, 1, 0), go.transform.position);
		AssertRot(Quaternion.Euler(-90, 0, 90), go.transform.rotation);
	}

	static ObjectFade Faded(ObjectFade.ObjectFadeState start, out Renderer renderer)
	{
		GameObject go = Inactive("faded");
		renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) { color = new Color(1, 0, 0, 0.8f) } };
		ObjectFade fade = go.AddComponent<ObjectFade>();
		fade.startState = start;
		go.SetActive(true);
		return fade;
	}

	// After a 0.5 s wait, alpha rises over 1 s (never past the material's 0.8) on a transparent
	// copy, then the opaque material comes back.
	[Fact]
	public void ObjectFadesInAfterItsDelay()
	{
		Renderer renderer;
		ObjectFade fade = Faded(ObjectFade.ObjectFadeState.FadeIn, out renderer);
		fade.waitFadeInDelay = 0.5f;
		List<float> alphas = new List<float>();
		for (int i = 0; i < 5; i++) {
			Run(1);
			Assert.Equal("Transparent/Diffuse", renderer.sharedMaterial.shader.name);
			alphas.Add(renderer.sharedMaterial.color.a);
		}
		// Frames end at 0.25 s steps; the fade starts at 0.5 s, so at 0.75 s a quarter of the 1 s
		// has passed.
		Assert.Equal(new[] { 0f, 0f, 0.25f, 0.5f, 0.75f }, alphas);
		// At 1.5 s the fade is done and the original opaque material is back, alpha 0.8 again.
		Run(1);
		Assert.Equal("Diffuse", renderer.sharedMaterial.shader.name);
		Assert.Equal(0.8f, renderer.sharedMaterial.color.a);
		Assert.True(renderer.enabled);
	}

	// Fading out hides the renderer at the end; Hide and Show act at once.
	[Fact]
	public void ObjectFadesOutHidesAndShows()
	{
		Renderer renderer;
		ObjectFade fade = Faded(ObjectFade.ObjectFadeState.Show, out renderer);
		Run(1);
		Assert.True(renderer.enabled);
		fade.gameObject.transform.SendMessage("Hide");
		Assert.False(renderer.enabled);
		fade.Show();
		fade.FadeOut();
		Run(2);
		// Half a second into the 1 s fade out.
		Assert.Equal(0.5f, renderer.sharedMaterial.color.a);
		Run(2);
		Assert.False(renderer.enabled);
		Assert.Equal("Diffuse", renderer.sharedMaterial.shader.name);
		Faded(ObjectFade.ObjectFadeState.Hide, out renderer);
		Run(1);
		Assert.False(renderer.enabled);
	}

	static PlayAnimation Play(Animation anim, float delay, float speed, Receiver r)
	{
		GameObject go = Inactive("player");
		PlayAnimation play = go.AddComponent<PlayAnimation>();
		play.target = anim;
		play.animationName = "open";
		play.delayBeforePlay = delay;
		play.animSpeed = speed;
		play.sendMessageOnFinish = true;
		play.messages = new[] { Msg(r, "A") };
		go.SetActive(true);
		return play;
	}

	// A 1 s clip at speed 2 after 0.5 s: starts at 0.75 s (that frame's 0.25 s counts), done at 1 s,
	// the message the next frame.
	[Fact]
	public void PlayAnimationPlaysAfterItsDelayAndSendsWhenDone()
	{
		Receiver r = Target();
		Animation anim = Animated("open", 1, WrapMode.Once);
		PlayAnimation play = Play(anim, 0.5f, 2, r);
		Run(1);
		// The behaviour counts as playing during its delay, before the clip starts.
		Assert.True(play.IsPlaying());
		Assert.False(anim.IsPlaying("open"));
		Run(2);
		Assert.True(anim.IsPlaying("open"));
		// 0.25 s at speed 2 is 0.5 s of clip.
		Assert.Equal(0.5f, anim["open"].time);
		Run(1);
		Assert.False(play.IsPlaying());
		Assert.Empty(r.got);
		Run(1);
		Assert.Equal(new[] { "A" }, r.got);
		play.SampleEnd();
		Assert.Equal(1f, anim["open"].time);
		play.SampleBegin();
		Assert.Equal(0f, anim["open"].time);
	}

	// Negative speed plays back from the end; ClampForever holds the clip and the message comes once
	// it is past its end; Rewind goes back to 0.
	[Fact]
	public void PlayAnimationBackwardsAndClamped()
	{
		Receiver r = Target();
		Animation anim = Animated("open", 1, WrapMode.Once);
		Play(anim, 0, -1, r);
		Run(2);
		// Backwards from 1: after two frames the clip has moved back 0.25 s.
		Assert.Equal(0.75f, anim["open"].time);
		Run(3);
		Assert.False(anim.IsPlaying("open"));
		Run(1);
		Assert.Equal(new[] { "A" }, r.got);
		Animation clamped = Animated("open", 1, WrapMode.ClampForever);
		PlayAnimation play = Play(clamped, 0, 1, r);
		// At 1.5 s a ClampForever clip still counts as playing; its message is sent the next
		// frame.
		Run(6);
		Assert.True(clamped.IsPlaying("open"));
		Assert.Single(r.got);
		Run(1);
		Assert.Equal(2, r.got.Count);
		play.RewindTargetAnimation();
		Assert.Equal(0f, clamped["open"].time);
		// a clamped 2 s clip ends past 2 s; played backwards, past its start
		Play(Animated("open", 2, WrapMode.ClampForever), 0, 1, r);
		// At 2.25 s the 2 s clip has sent nothing yet; the next two frames bring its message.
		Run(9);
		Assert.Equal(2, r.got.Count);
		Run(2);
		Play(Animated("open", 1, WrapMode.ClampForever), 0, -1, r);
		Run(7);
		Assert.Equal(4, r.got.Count);
	}

	// 45 degrees a second about its own x, for 2 s, from a turn of 90 about y.
	[Fact]
	public void RotateObjectTurnsAboutItsAxis()
	{
		GameObject go = Inactive("spinner");
		go.transform.rotation = Quaternion.Euler(0, 90, 0);
		RotateObject rotate = go.AddComponent<RotateObject>();
		rotate.rotationAxis = Vector3.right;
		rotate.rotationSpeed = 45;
		go.SetActive(true);
		Run(8);
		// 45 degrees a second for 8 * 0.25 = 2 s is 90 degrees about the spinner's own x.
		AssertRot(Quaternion.Euler(90, 90, 0), go.transform.rotation);
	}

	// Bad ids are logged and play nothing; a custom clip sends its message after its length;
	// Stop sends it when asked and does nothing when idle.
	[Fact]
	public void BadIdsCustomClipsAndStop()
	{
		GameObject go = Inactive("media");
		PlayAudios audios = go.AddComponent<PlayAudios>();
		PlayMobileVideos videos = go.AddComponent<PlayMobileVideos>();
		Receiver r = go.AddComponent<Receiver>();
		audios.sendMsgWhenDone = true;
		audios.message.message = "A";
		audios.sources = new[] { Clip("intro", 1) };
		videos.paths = new[] { "intro.mp4" };
		go.SetActive(true);
		Player.Frame(0.25f);
		// With one source, id 1 is past the end; -1 is below the start.
		audios.PlayAudioById(1);
		videos.PlayVideoById(-1);
		Assert.False(audios.IsPlaying());
		Assert.Empty(Player.MoviesPlayed);
		Assert.Contains("[Log] Audio Id does not exist", Player.Log);
		Assert.Contains("[Log] Video Id does not exist", Player.Log);
		audios.PlayCustomAudio(Clip("bell", 0.5f));
		// At 0.25 s the 0.5 s clip is still playing; at 0.5 s it is done.
		Run(1);
		Assert.Empty(r.got);
		Run(1);
		Assert.Equal(new[] { "A" }, r.got);
		audios.PlayAudioById(0);
		Assert.True(audios.Stop(true));
		// Idle, Stop answers false and sends nothing.
		Assert.False(audios.Stop(true));
		Assert.Equal(new[] { "A", "A" }, r.got);
	}
}
