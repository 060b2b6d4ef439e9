using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The GUI jobs, driven through the engine stand-in's Player.
public class GuiTests : IDisposable
{
	// Records the messages its object receives.
	public class Inbox : MonoBehaviour
	{
		/// <summary>
		/// Messages are recorded in the order they arrive, so tests compare whole sequences and not
		/// just membership.
		/// </summary>
		public List<string> got = new List<string>();
		/// <summary>
		/// Receives parameterless messages, such as the "Ping" that GuiTextureSendMessage sends.
		/// </summary>
		void Ping() { got.Add("Ping"); }
		/// <summary>
		/// Records the string parameter that a SendMessageObject built by Say carries, so each
		/// Say(p) shows up here as p.
		/// </summary>
		void Say(string s) { got.Add(s); }
	}

	/// <summary>
	/// xUnit builds a new test class instance per test, so each test gets its own empty inbox.
	/// </summary>
	readonly Inbox inbox;

	public GuiTests()
	{
		// The reset runs before the inbox is created, so the inbox belongs to the freshly reset
		// scene and not to the previous test's.
		Player.Reset();
		inbox = Add<Inbox>(new GameObject("inbox"));
	}

	// No script may have thrown during the test.
	public void Dispose()
	{
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("[Exception]"));
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	// A component as a scene loads it: added to an inactive object, fields set, then activated.
	static T Make<T>(Action<T> set) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		// While the object is inactive, adding the component does not run its enable or start
		// code, so the component never runs with default fields.
		go.SetActive(false);
		T c = Add<T>(go);
		set(c);
		// Activation runs the component's startup with the fields that set has just filled in.
		go.SetActive(true);
		return c;
	}

	SendMessageObject Say(string p)
	{
		// The message goes to the inbox's transform under the name "Say", with p as its argument,
		// so it lands in inbox.got as p.
		return new SendMessageObject { target = inbox.transform, message = "Say", param = p };
	}

	static Texture2D Tex(string name, int w = 4, int h = 3)
	{
		// The name is what a drawn item reports as its Texture, so tests find a texture's draw
		// call by it.
		return new Texture2D(w, h, TextureFormat.RGB24, false) { name = name };
	}

	static TelletiaUiRect Area(float w, float h, TextAnchor a = TextAnchor.UpperLeft)
	{
		// There is no anchor offset, so with the default UpperLeft anchor the rect starts at the
		// screen's top left corner.
		return new TelletiaUiRect { size = new Vector2(w, h), uiAnchor = a };
	}

	static DrawnItem Find(Predicate<DrawnItem> match)
	{
		// List.Find returns null when nothing matches, which LoadingBarTypes relies on to show
		// that no bar was drawn.
		return Player.Drawn.Find(match);
	}

	// The mouse at a GUI point (y down), button 0 held or not.
	static void Hold(float x, float y, bool down)
	{
		// GUI y runs downward and mouse y runs upward, so y is flipped: on a 600 high screen, GUI
		// y 205 becomes mouse y 395.
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		Input.SetMouseButton(0, down);
	}

	static Touch Finger(float x, float y, TouchPhase phase, float dx = 0)
	{
		// The position is in screen coordinates, with y up. dx gives the frame's horizontal
		// movement for swipes.
		return new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0), deltaTime = 0.1f, phase = phase };
	}

	static GUISkin BarSkin()
	{
		// The loading bar looks its styles up by these names, and tests find the fill by the
		// "progressbarForground" style name, spelled exactly that way.
		return new GUISkin { customStyles = new[] { new GUIStyle { name = "progressbarBackground" }, new GUIStyle { name = "progressbarForground" } } };
	}

	static void AssertRect(float x, float y, float w, float h, Rect r)
	{
		// A tolerance of 0.01 absorbs the float error of the scaled rects, such as 104.167 for
		// 104.1666….
		Assert.Equal(x, r.x, 0.01f);
		Assert.Equal(y, r.y, 0.01f);
		Assert.Equal(w, r.width, 0.01f);
		Assert.Equal(h, r.height, 0.01f);
	}

	// A texture in a 200x100 area of a 1024x768 UI on an 800x400 screen, aspect kept or not.
	[Fact]
	public void ScaledUiDrawsThroughTheMatrix()
	{
		// The screen is 800x400 and the UI is 1024x768, so the horizontal factor is 800/1024 =
		// 0.78125 and the vertical one is 400/768 ≈ 0.5208.
		Screen.SetResolution(800, 400, true);
		GameObject go = new GameObject("ui");
		go.SetActive(false);
		TelletiaUiManager ui = Add<TelletiaUiManager>(go);
		ui.useScaledUI = true;
		ui.screenCustomSize = new Vector2(1024, 768);
		TelletiaGuiTexture tex = Add<TelletiaGuiTexture>(go);
		tex.uiManager = ui;
		tex.image = new Texture2D(2, 1, TextureFormat.RGB24, false);
		tex.area = new TelletiaUiRect { size = new Vector2(200, 100), uiAnchor = TextAnchor.UpperLeft };
		go.SetActive(true);
		Player.Frame(0.02f);
		// Keeping the aspect ratio applies the smaller factor, 0.5208, to both axes: 200 becomes
		// 104.167 and 100 becomes 52.083.
		AssertRect(0, 0, 104.167f, 52.083f, Player.Drawn.Find(d => d.Kind == "Texture").Rect);
		ui.keepAspectRatio = false;
		Player.Frame(0.02f);
		// With the aspect free, x uses 0.78125 (200 becomes 156.25) while y keeps 0.5208.
		AssertRect(0, 0, 156.25f, 52.083f, Player.Drawn.Find(d => d.Kind == "Texture").Rect);
		// mapToNativeCoord uses the same factors: 100 × 0.78125 = 78.125 and 50 × 0.5208 ≈ 26.04.
		AssertRect(78.125f, 26.04f, 78.125f, 26.04f, ui.mapToNativeCoord(new Rect(100, 50, 100, 50)));
		// around a lower right pivot the rect maps to where the texture is drawn
		ui.uiAnchor = TextAnchor.LowerRight;
		Player.Frame(0.02f);
		Rect r = Player.Drawn.Find(d => d.Kind == "Texture").Rect;
		// Comparing the drawn rect with the mapped one checks that the mapping and the drawing
		// matrix agree for the lower right pivot.
		AssertRect(r.x, r.y, r.width, r.height, ui.mapToNativeCoord(new Rect(0, 0, 200, 100)));
		// 175 equals 800 − 800 × 0.78125: x = 0 scaled by 0.78125 toward the right edge at 800.
		Assert.Equal(175f, r.x, 0.01f);
	}

	[Fact]
	public void UiRectAnchorsAndFitting()
	{
		Screen.SetResolution(800, 600, true);
		// With autoAlign on, the rect sits inside its anchor corner: 800 − 100 − 10 = 690 and 600
		// − 50 − 10 = 540.
		TelletiaUiRect r = new TelletiaUiRect { size = new Vector2(100, 50), anchorOffset = new Vector2(-10, -10), uiAnchor = TextAnchor.LowerRight };
		AssertRect(690, 540, 100, 50, r.uiRect);
		r.autoAlign = false;
		// With autoAlign off, the corner plus the offset becomes the rect's top left, without
		// subtracting the size: 790, 590.
		AssertRect(790, 590, 100, 50, r.uiRect);
		r = new TelletiaUiRect { size = new Vector2(100, 50), uiAnchor = TextAnchor.MiddleCenter };
		// The centre anchor gives (800 − 100) / 2 = 350 and (600 − 50) / 2 = 275.
		AssertRect(350, 275, 100, 50, r.uiRect);
		r.uiAnchor = TextAnchor.UpperRight;
		AssertRect(700, 0, 100, 50, r.uiRect);
		// A 2:1 aspect fitted into 100x100 is 100x50, centred at y 25. Filled, it is 200x100,
		// centred at x −50.
		AssertRect(0, 25, 100, 50, TelletiaUiRect.getFitRect(new Vector2(2, 1), new Rect(0, 0, 100, 100)));
		AssertRect(-50, 0, 200, 100, TelletiaUiRect.getFillRect(new Vector2(2, 1), new Rect(0, 0, 100, 100)));
	}

	[Fact]
	public void UiManagerSwapsSizesInPortrait()
	{
		GameObject go = new GameObject("ui");
		TelletiaUiManager ui = Add<TelletiaUiManager>(go);
		ui.screenCustomSize = new Vector2(1024, 768);
		ui.screenCustomSize2 = new Vector2(600, 900);
		// The orientation is set after the sizes, and MyScreenCustomSize follows whichever
		// orientation and mode are current when read.
		Screen.orientation = ScreenOrientation.Portrait;
		// The default mode swaps the custom size in portrait, so 1024x768 becomes 768x1024.
		Assert.Equal(new Vector2(768, 1024), ui.MyScreenCustomSize);
		ui.autorotationSupport = TelletiaUiManager.TelletiaAutorotationSupport.UseCustomSize;
		Assert.Equal(new Vector2(600, 900), ui.MyScreenCustomSize);
		ui.autorotationSupport = TelletiaUiManager.TelletiaAutorotationSupport.DoNothing;
		Assert.Equal(new Vector2(1024, 768), ui.MyScreenCustomSize);
	}

	// A Yes/No window raises the event with its id and button and stays; an Ok window goes on Ok.
	[Fact]
	public void WindowButtonsRaiseTheEvent()
	{
		MyGuiWindowManager windows = MyGuiWindowManager.instance;
		WindowManagerEvent raised = null;
		// The handler keeps only the latest event, so the Ok window's event later replaces the
		// Yes/No one.
		windows.onButtonWindowChanged += (sender, e) => raised = e;
		windows.createMessageWindow(7, new Vector2(300, 150), "Title", "Go on?", MyGuiWindowManager.WindowType.YesNoBtn);
		Player.Frame(0.02f);
		// The click is queued by label and only takes effect in the frame after it.
		Player.Click("Yes");
		Player.Frame(0.02f);
		Assert.Equal(7, raised.windowID);
		Assert.Equal(MyGuiWindowManager.WindowBtnState.Yes, raised.buttonState);
		Assert.Equal(MyGuiWindowManager.WindowBtnState.Yes, windows.getWindowBtnState(7));
		Assert.True(windows.isWindowVisible(7));
		// The Yes/No window stays open after its answer, so it is removed here; otherwise
		// isAnyWindowVisible would still see it at the end.
		windows.removeAllWindow();
		// This overload places the window at a given rect instead of sizing it.
		windows.createMessageWindow(8, new Rect(10, 10, 300, 150), "Info", "Done", MyGuiWindowManager.WindowType.okBtn);
		Player.Frame(0.02f);
		Player.Click("Ok");
		Player.Frame(0.02f);
		Assert.Equal(MyGuiWindowManager.WindowBtnState.Ok, raised.buttonState);
		Assert.False(windows.isAnyWindowVisible());
	}

	// The image fitted in its area over the background; a click sends its message; a fade out disables it.
	[Fact]
	public void GuiTextureClickAndFadeOut()
	{
		TelletiaGuiTexture t = Make<TelletiaGuiTexture>(c => {
			c.image = Tex("pic", 200, 100);
			c.area = Area(400, 400);
			c.useBackground = true;
			c.sendMessageOnClick = true;
			c.message = Say("pic");
		});
		Player.Frame(0.5f);
		// With useBackground on, the first draw call is the background over the whole 800x600
		// screen.
		AssertRect(0, 0, 800, 600, Player.Drawn[0].Rect);
		// A 200x100 image fitted into 400x400 becomes 400x200, centred at y 100.
		AssertRect(0, 100, 400, 200, Find(d => d.Texture == "pic").Rect);
		// GUI point (200, 200) lies inside the fitted image, which spans y 100 to 300.
		Player.Click(new Vector2(200, 200));
		Player.Frame(0.5f);
		Assert.Equal(new[] { "pic" }, inbox.got);
		t.FadeOut();
		Player.Frame(0.5f);
		Player.Frame(0.5f);
		// Alpha is 0.5 after 1 s of fading, so the fade takes 2 s. Two more 0.5 s frames end it,
		// and the component then disables itself.
		Assert.Equal(0.5f, Find(d => d.Texture == "pic").Color.a, 3);
		Player.Frame(0.5f);
		Player.Frame(0.5f);
		Assert.False(t.enabled);
	}

	// A text taller than its area scrolls under a one-finger drag; a click sends its message.
	[Fact]
	public void GuiTextScrollsAndClicks()
	{
		Make<TelletiaGuiText>(c => {
			c.Text = new TextAsset { text = "1\n2\n3\n4" };
			c.area = Area(200, 40);
			c.sendMessageOnClick = true;
			c.message = Say("text");
		});
		// Screen y 580 is GUI y 20 on a 600 high screen, inside the 40 high area. The move to 590
		// takes the finger 10 up.
		Input.SetTouches(Finger(100, 580, TouchPhase.Began));
		Player.Frame(0.02f);
		Input.SetTouches(Finger(100, 590, TouchPhase.Moved));
		Player.Frame(0.02f);
		// The label moved up 10 with the finger. Its 64 high rect is four lines of 16, which
		// overflows the 40 high area.
		AssertRect(0, -10, 200, 64, Find(d => d.Text == "1\n2\n3\n4").Rect);
		// Clearing the touches ends the drag before the mouse click.
		Input.SetTouches();
		Player.Click(new Vector2(100, 20));
		Player.Frame(0.02f);
		Assert.Equal(new[] { "text" }, inbox.got);
	}

	[Fact]
	public void GuiTextNativeFontSizeAndBlink()
	{
		GUISkin skin = new GUISkin();
		skin.box.fontSize = 20;
		// A 400x300 custom UI on the 800x600 screen gives a factor of 2, which native text
		// rendering applies to the font and the area.
		TelletiaUiManager ui = Add<TelletiaUiManager>(new GameObject("ui"));
		ui.useScaledUI = true;
		ui.screenCustomSize = new Vector2(400, 300);
		TelletiaGuiText text = Make<TelletiaGuiText>(c => {
			c.skin = skin;
			c.uiManager = ui;
			c.area = Area(200, 40);
			c.Text = new TextAsset { text = "a\nb" };
			c.useNativeResolutionTextRendering = true;
			c.isBlinking = true;
		});
		Player.Frame(0.5f);
		// font 20 scaled by 2: two lines of 44 overflow the native area (400x80), so a scroll view
		DrawnItem label = Find(d => d.Text == "a\nb");
		AssertRect(0, 0, 400, 88, label.Rect);
		// Blinking starts the text at alpha 0 after the first 0.5 s frame and brings it to 0.5
		// after the second.
		Assert.Equal(0f, label.Color.a);
		Player.Frame(0.5f);
		Assert.Equal(0.5f, Find(d => d.Text == "a\nb").Color.a, 3);
		// size 0 is the font's own (12), unscaled: six lines of 16 overflow the 80 px
		skin.box.fontSize = 0;
		// stringText replaces the text taken from the TextAsset.
		text.stringText = "1\n2\n3\n4\n5\n6";
		Player.Frame(0.5f);
		// Six lines of 16 make 96, more than the 80 px area, so it scrolls at that height.
		AssertRect(0, 0, 400, 96, Find(d => d.Text == text.stringText).Rect);
	}

	// The map fits the screen, a click on an item sends its message; Hide/FadeIn/FadeOut switch its buttons.
	[Fact]
	public void GuiMapItemClickAndButtons()
	{
		BasicMenuButton buttons = Add<BasicMenuButton>(new GameObject("buttons"));
		TelletiaGuiMap map = Make<TelletiaGuiMap>(c => {
			c.background = Tex("map", 400, 200);
			c.items = new[] { new TelletiaGuiMapItem { name = "pin", image = Tex("pin", 2, 2), position = new Vector2(100, 50), message = Say("pin") } };
			c.controlButtons = new[] { buttons };
		});
		Player.Frame(0.6f);
		// The 400x200 map fits the 800x600 screen at 800x400, centred at y 100, so the factor is
		// 2.
		AssertRect(0, 100, 800, 400, Find(d => d.Texture == "map").Rect);
		// The pin's centre (200, 200) is its position (100, 50) times 2, moved down by the map's
		// 100 offset. The 40x40 rect around it starts at 180.
		AssertRect(180, 180, 40, 40, Find(d => d.Texture == "pin").Rect);
		// useBackground is off: no colour behind the map
		Assert.Equal(2, Player.Drawn.FindAll(d => d.Kind == "Texture").Count);
		Player.Click(new Vector2(200, 200));
		Player.Frame(0.6f);
		Assert.Equal(new[] { "pin" }, inbox.got);
		// Hide and FadeIn switch the control buttons at once. FadeOut disables the map and its
		// buttons only when its fade ends, after three 0.6 s frames.
		map.Hide();
		Assert.False(buttons.enabled);
		map.FadeIn();
		Assert.True(map.enabled && buttons.enabled);
		map.FadeOut();
		for (int i = 0; i < 3; i++)
			Player.Frame(0.6f);
		Assert.False(map.enabled || buttons.enabled);
	}

	buttonItem Btn(string name, int group = 0, bool toggle = false)
	{
		// The label shows the state: the name when on, name + "-off" when off. Clicking by label
		// therefore also checks which state is drawn.
		return new buttonItem { name = name, content = new GUIContent(name), contentOff = new GUIContent(name + "-off"),
			onMessage = Say(name + " on"), offMessage = Say(name + " off"), group = group, toggle = toggle };
	}

	// A row of buttons; a click sends onMessage or offMessage by the button's state.
	[Fact]
	public void MenuButtonClickSendsByState()
	{
		BasicMenuButton menu = Make<BasicMenuButton>(c => {
			c.items = new[] { Btn("a"), Btn("b") };
			c.area = Area(500, 100);
		});
		Player.Frame(0.02f);
		// "b" starts at 210: one 200 wide button, then a 10 gap after "a".
		AssertRect(210, 0, 200, 50, Find(d => d.Text == "b").Rect);
		Player.Click("b");
		Player.Frame(0.02f);
		// Switching the button off from code sends no message; only the clicks appear in the
		// inbox.
		menu.SetButtonItemOff("b");
		Player.Frame(0.02f);
		Player.Click("b-off");
		Player.Frame(0.02f);
		Assert.Equal(new[] { "b on", "b off" }, inbox.got);
	}

	[Fact]
	public void MenuButtonToggleGroupRepeatBlinkAndLookups()
	{
		BasicMenuButton menu = Make<BasicMenuButton>(c => {
			// Two toggles in group 1 are clickable; the third starts Inactive.
			c.items = new[] { Btn("t", 0, true), Btn("g1", 1), Btn("g2", 1), Btn("r"), Btn("g3", 1) };
			c.items[3].repeatButton = true;
			c.items[4].state = buttonItem.buttonItemState.Inactive;
			c.isHorizontal = false;
			c.area = Area(200, 400);
		});
		buttonItem[] items = menu.items;
		Player.Frame(0.02f);
		Player.Click("t");
		Player.Click("g2");
		Player.Frame(0.02f);
		Player.Click("t-off");
		Player.Frame(0.02f);
		// g2's click turned g1 off in their shared group, and the inactive g3 kept its state.
		Assert.Equal(new[] { buttonItem.buttonItemState.On, buttonItem.buttonItemState.Off, buttonItem.buttonItemState.On, buttonItem.buttonItemState.Inactive },
			new[] { items[0].state, items[1].state, items[2].state, items[4].state });
		// the repeat button (4th of the column) fires each frame it is held
		Hold(100, 205, true);
		Player.Frame(0.02f);
		Player.Frame(0.02f);
		Hold(100, 205, false);
		Player.Frame(0.02f);
		// The repeat button was held over two frames, so "r on" appears twice.
		Assert.Equal(new[] { "t on", "g2 on", "t off", "r on", "r on" }, inbox.got);
		menu.ToggleButtonItemState("g1");
		Assert.Equal(buttonItem.buttonItemState.On, menu.GetButtonItem("g1").state);
		// FindButtonItem looks an item up by name without a menu instance, and returns null for an
		// unknown name.
		Assert.Same(items[3], BasicMenuButton.FindButtonItem("r"));
		Assert.Null(BasicMenuButton.FindButtonItem("x"));
		// The blinking item is at alpha 0 after 0.6 s while the other items stay at 1. Two more
		// frames bring it back to 1.
		items[1].blink(0.5f);
		Player.Frame(0.6f);
		Assert.Equal(0f, Find(d => d.Text == "g1").Color.a);
		Assert.Equal(1f, Find(d => d.Text == "r").Color.a);
		Player.Frame(0.6f);
		Player.Frame(0.6f);
		Assert.Equal(1f, Find(d => d.Text == "g1").Color.a);
	}

	// The toggle opens the menu, an item fades and slides in; its click sends its message; the toggle closes it.
	[Fact]
	public void MainMenuOpensAndItemClicks()
	{
		MainMenuItem map = new MainMenuItem { size = new Vector2(80, 40), itemContent = new GUIContent("Map"), message = Say("map"),
			fadeInTime = 1, offsetPosIn = new Vector2(50, 0), offsetPosOut = new Vector2(0, -30), groupButton = 1 };
		MainMenuSimple menu = Make<MainMenuSimple>(c => {
			c.guiSkin = new GUISkin();
			c.spacing = 10;
			c.horizontalItems = new[] { map };
			c.onOpenMenuMessage = Say("open");
			c.onCloseMenuMessage = Say("close");
		});
		Player.Frame(0.02f);
		// "Set On" is the label of the menu's open toggle.
		Player.Click("Set On");
		Player.Frame(0.02f);
		Player.Frame(0.5f);
		DrawnItem item = Find(d => d.Text == "Map");
		// After 0.5 s of the 1 s fadeInTime, alpha is 0.5. x is 135, halfway on a 50 px slide
		// (offsetPosIn) toward its resting x of 110.
		AssertRect(135, 0, 80, 40, item.Rect);
		Assert.Equal(0.5f, item.Color.a, 3);
		Player.Frame(0.6f);
		Player.Click("Map");
		Player.Frame(0.02f);
		// The click makes the item the last clicked one and marks it active.
		Assert.Same(map, menu.lastClickedItem);
		Assert.True(map.isActive);
		Player.Click("Set Off");
		Player.Frame(0.02f);
		Assert.Equal(new[] { "open", "map", "close" }, inbox.got);
		// faded out, then opened at once: back at its place
		Player.Frame(0.02f);
		// Opening without the animation puts the item straight at its resting x, 110, in the next
		// frame.
		menu.OpenMenu(false);
		Player.Frame(0.02f);
		AssertRect(110, 0, 80, 40, Find(d => d.Text == "Map").Rect);
	}

	[Fact]
	public void MainMenuBlockedMaskedStyledAndVertical()
	{
		// Neither item has a size, so both take the menu's itemSize of 80x40.
		MainMenuItem a = new MainMenuItem { itemContent = new GUIContent("A") }, b = new MainMenuItem { itemContent = new GUIContent("B") };
		MainMenuSimple menu = Make<MainMenuSimple>(c => {
			c.guiSkin = new GUISkin { customStyles = new[] { new GUIStyle { name = "red" } } };
			c.spacing = 10;
			c.itemSize = new Vector2(80, 40);
			c.verticalItems = new[] { a, b };
		});
		menu.BlockMainMenu = true;
		Player.Frame(0.02f);
		// A blocked menu ignores its toggle, but OpenMenu from code still opens it.
		Player.Click("Set On");
		Player.Frame(0.02f);
		Assert.False(menu.IsOpened());
		menu.OpenMenu(false);
		menu.SetSpecificStyle(b, "red");
		Player.Frame(0.02f);
		AssertRect(0, 110, 80, 40, Find(d => d.Text == "A").Rect);
		// The vertical column steps by the item height plus spacing: 110 + 40 + 10 = 160. The
		// custom style is found by its skin name.
		AssertRect(0, 160, 80, 40, Find(d => d.Text == "B" && d.Style == "red").Rect);
		menu.IsMasked = true;
		Player.Frame(0.02f);
		// When masked, nothing is drawn, not even the toggle.
		Assert.Empty(Player.Drawn);
	}

	// The loading screen with a normal bar at its percent, anchored at the upper left.
	[Fact]
	public void LoadingScreenShowsPercentBar()
	{
		LoadingGui loading = Make<LoadingGui>(c => {
			c.skin = BarSkin();
			c.LoadTexture = Tex("splash");
			c.progressbarAnchorOffset = new Vector2(10, 10);
			c.progressbarGroupSize = new Vector2(200, 20);
		});
		loading.LoadingPercent = 0.5f;
		Player.Frame(0.02f);
		AssertRect(0, 0, 800, 600, Find(d => d.Texture == "splash").Rect);
		// the fill, half the bar
		AssertRect(10, 10, 100, 20, Find(d => d.Style == "progressbarForground").Rect);
		Assert.StartsWith("50", Find(d => d.Text.Contains("%")).Text);
	}

	[Fact]
	public void LoadingBarTypes()
	{
		LoadingGui loading = Make<LoadingGui>(c => {
			c.skin = BarSkin();
			c.anchor = TextAnchor.LowerLeft;
			c.progressbarAnchorOffset = new Vector2(10, -30);
			c.progressbarGroupSize = new Vector2(200, 20);
			c.loadingBarType = LoadingGui.LoadingGuiType.UndeterminedSoftware;
		});
		// ping-pong: at 0.5 s half way, at 1 s at the end of the bar
		Player.Frame(0.5f);
		// The LowerLeft anchor and an offset of −30 give y = 600 − 30 = 570. The 30 wide block
		// travels 200 − 30 = 170: 10 + 85 = 95 at 0.5 s.
		AssertRect(95, 570, 30, 20, Find(d => d.Style == "progressbarForground").Rect);
		Player.Frame(0.5f);
		// At 1 s the block is at 10 + 170 = 180, the bar's far end.
		Assert.Equal(180f, Find(d => d.Style == "progressbarForground").Rect.x);
		loading.HideLoading();
		loading.loadingBarType = LoadingGui.LoadingGuiType.UndeterminedNative;
		loading.ShowLoading();
		// The native type raises the activity indicator instead of drawing a fill.
		Assert.True(Player.ActivityIndicator);
		Player.Frame(0.02f);
		Assert.Null(Find(d => d.Style == "progressbarForground"));
		loading.HideLoading();
		Assert.False(Player.ActivityIndicator);
	}

	// LoadSceneByName shows the loading screen and its moving bar until the level has loaded.
	[Fact]
	public void LoadSceneShowsBarUntilLoaded()
	{
		LoadScene load = Make<LoadScene>(c => {
			c.skin = BarSkin();
			c.LoadTexture = Tex("splash");
			c.progressbarHorizontalAnchor = LoadScene.horizontalAligment.left;
			c.progressbarVerticalAnchor = LoadScene.verticalAlignement.top;
			c.progressbarAnchorOffset = new Vector2(10, 10);
			c.progressbarGroupSize = new Vector2(200, 20);
		});
		load.LoadSceneByName("Level2");
		Player.Frame(0.5f);
		Assert.NotNull(Find(d => d.Texture == "splash"));
		// The left/top anchors with offset (10, 10) put the bar at y 10. The block follows the
		// same ping-pong as LoadingGui: x 95 at 0.5 s, 180 at 1 s.
		AssertRect(95, 10, 30, 20, Find(d => d.Style == "progressbarForground").Rect);
		Player.Frame(0.5f);
		Assert.Equal(180f, Find(d => d.Style == "progressbarForground").Rect.x);
		// RunUntil has to report that loading ended within its frames.
		Assert.True(Player.RunUntil(() => !load.isLoading, 0.5f, 10));
		Assert.Empty(Player.Drawn);
		// Once loading is over, nothing is drawn, and the level was loaded once by its name.
		Assert.Equal(new[] { "Level2" }, Player.LoadedLevels);
	}

	ImagesGalleryTouch Gallery(Action<ImagesGalleryTouch> set)
	{
		// The caller's set runs after these defaults, so it can override them, such as the image
		// list.
		ImagesGalleryTouch g = Make<ImagesGalleryTouch>(c => {
			c.anchorOffset = new Vector2(-100, 0);
			c.galleryOnContent = new GUIContent("Gallery");
			c.galleryOffContent = new GUIContent("Close");
			c.orientation = ScreenOrientation.Portrait;
			c.imagesList = new[] { Tex("i0"), Tex("i1"), Tex("i2") };
			set(c);
		});
		Player.Frame(0.02f);
		// "Gallery" is the open button's label. Once the gallery is open, the button shows
		// "Close".
		Player.Click("Gallery");
		Player.Frame(0.02f);
		return g;
	}

	// The button opens the gallery, a swipe shows the next image, the close button closes it.
	[Fact]
	public void GallerySwipesToNextImage()
	{
		Gallery(c => {
			c.sendOnMessage = c.sendOffMessage = true;
			c.messageOn = Say("on");
			c.messageOff = Say("off");
		});
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		// A −100 drag to the left advances to the next image.
		Input.SetTouches(Finger(400, 300, TouchPhase.Moved, -100));
		Player.Frame(0.5f);
		Input.SetTouches();
		Player.Frame(0.5f);
		Player.Frame(0.5f);
		AssertRect(0, 0, 800, 600, Find(d => d.Texture == "i1").Rect);
		// The previous image sits one screen width plus a 10 gap to the left: −(800 + 10).
		AssertRect(-810, 0, 800, 600, Find(d => d.Texture == "i0").Rect);
		Player.Click("Close");
		Player.Frame(0.02f);
		// Closing the gallery sets the orientation to LandscapeLeft.
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Assert.Equal(new[] { "on", "off" }, inbox.got);
	}

	[Fact]
	public void GalleryFromResourcesFolderByMouseDrag()
	{
		// A unique temporary folder keeps runs apart.
		string dir = Path.Combine(Path.GetTempPath(), "gallery-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "Photos"));
		foreach (string n in new[] { "a", "b" })
			using (FileStream f = File.Create(Path.Combine(dir, "Photos", n + ".png")))
				new ImageWriter().WritePng(new byte[4 * 3 * 3], 4, 3, ColorComponents.RedGreenBlue, f);
		Resources.root = dir;
		ImagesGalleryTouch g = Gallery(c => {
			c.useResourceFolder = true;
			c.resourceFolderPath = "Photos";
		});
		// The images load over frames, so the test waits until the gallery reports it is on.
		Assert.True(Player.RunUntil(() => g.galleryIsOn, 0.02f, 5));
		Hold(400, 300, true);
		// A mouse drag reads the "Mouse X" axis instead of a touch delta.
		Input.SetAxis("Mouse X", -100);
		Player.Frame(0.5f);
		Hold(400, 300, false);
		Player.Frame(0.5f);
		Player.Frame(0.5f);
		AssertRect(0, 0, 800, 600, Find(d => d.Texture == "b").Rect);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void GalleryBoundsAndNavButtons()
	{
		Gallery(c => {
			c.imagesList = new[] { Tex("i0"), Tex("i1") };
			c.showNavButton = true;
			c.navPreviousContent = new GUIContent("<");
			c.navNextContent = new GUIContent(">");
			c.navPreviousZone = Area(50, 50, TextAnchor.MiddleLeft);
			c.navNextZone = Area(50, 50, TextAnchor.MiddleRight);
		});
		// at the first image "<" is a greyed label and a swipe to the right springs back
		Assert.Equal(0.5f, Find(d => d.Text == "<" && d.Kind == "Label").Color.a);
		Input.SetTouches(Finger(400, 300, TouchPhase.Moved, 100));
		Player.Frame(0.5f);
		Input.SetTouches();
		for (int i = 0; i < 3; i++)
			Player.Frame(0.5f);
		Assert.Equal(0f, Find(d => d.Texture == "i0").Rect.x);
		Player.Click(">");
		for (int i = 0; i < 3; i++)
			Player.Frame(0.5f);
		Assert.Equal(0f, Find(d => d.Texture == "i1").Rect.x);
		// At the last image, ">" becomes a Label too.
		Assert.Equal("Label", Find(d => d.Text == ">").Kind);
	}

	// Holding the up arrow sends its messages and grows Axis over referenceTime; an arrow turned off does nothing.
	[Fact]
	public void ArrowHeldGrowsAxis()
	{
		ScreenArrowsGui arrows = Make<ScreenArrowsGui>(c => {
			c.aera = Area(300, 300);
			c.messagesUpArrow = new[] { Say("up") };
		});
		// GUI point (150, 50) is the top middle of the 300x300 area, where the up arrow is.
		Hold(150, 50, true);
		Player.Frame(1f);
		Player.Frame(1f);
		// The progressive axis reaches y 0.2 after two 1 s frames, and "up" is sent once per held
		// frame.
		Assert.Equal(new Vector2(0, 0.2f), arrows.Axis);
		Assert.Equal(new[] { "up", "up" }, inbox.got);
		arrows.useProgressiveAxis = false;
		// Without the progressive axis, the held arrow reads as a full 1 at once, with no frame
		// needed.
		Assert.Equal(new Vector2(0, 1), arrows.Axis);
		arrows.setArrow(ScreenArrowsGui.ScreenArrows.up, false);
		Player.Frame(1f);
		// A disabled arrow gives a zero axis even though the mouse is still held on it.
		Assert.Equal(Vector2.zero, arrows.Axis);
	}

	// With the player near, the mouse over the object shows the hand cursor at the mouse, off it the normal one.
	[Fact]
	public void CursorTurnsToHandOverObject()
	{
		new GameObject("player").tag = "Player";
		// The camera at z −10 looks at the box collider on the object at the origin.
		Add<Camera>(new GameObject("camera") { tag = "MainCamera" }).transform.position = new Vector3(0, 0, -10);
		Make<ChangeMouseCursor>(c => {
			Add<BoxCollider>(c.gameObject);
			c.normalCursor = Tex("normal");
			c.handCursor = Tex("hand");
		});
		Input.mousePosition = new Vector3(400, 300, 0);
		Player.Frame(0.02f);
		// Mouse (400, 300) is GUI (400, 300). The cursor is drawn 12 left and 10 up of it, and the
		// system cursor is hidden.
		AssertRect(388, 290, 100, 100, Find(d => d.Texture == "hand").Rect);
		Assert.False(Screen.showCursor);
		Input.mousePosition = new Vector3(100, 100, 0);
		Player.Frame(0.02f);
		// Mouse (100, 100) is GUI (100, 500), and the same shift gives (88, 490).
		AssertRect(88, 490, 100, 100, Find(d => d.Texture == "normal").Rect);
	}

	// SwitchState opens the rect, each Update moves it half way (speed 1, 0.5 s), snapping when close.
	[Fact]
	public void UiRectAnimOpensAndSnaps()
	{
		TelletiaUiRectAnim anim = new TelletiaUiRectAnim { openedRect = Area(100, 50), closedRect = Area(100, 50) };
		anim.closedRect.anchorOffset = new Vector2(-100, 0);
		// Init places the rect at the closed position, −100.
		anim.Init();
		AssertRect(-100, 0, 100, 50, anim.uiRect);
		anim.SwitchState();
		for (int i = 1; i <= 8; i++) {
			Player.Frame(0.5f);
			anim.Update();
			if (i == 1)
				Assert.Equal(-50f, anim.uiRect.x);
			if (i == 7)
				Assert.Equal(TelletiaUiRectAnimState.Opening, anim.State);
		}
		Assert.Equal(TelletiaUiRectAnimState.Opened, anim.State);
		Assert.Equal(0f, anim.uiRect.x);
		anim.SwitchState();
		anim.Update();
		// Closing uses the same halving, so 0 goes to −50 in one Update.
		Assert.Equal(-50f, anim.uiRect.x);
		anim.State = TelletiaUiRectAnimState.Closed;
		// Setting State directly jumps to that state's rect with no animation.
		Assert.Equal(-100f, anim.uiRect.x);
	}

	static GUITexture Snap(bool keep)
	{
		return Make<SnapGuiTexture>(c => {
			c.guiTexture.pixelInset = new Rect(0, 0, 100, 50);
			c.textureAnchor = TextAnchor.UpperRight;
			c.offset = new Vector2(-10, -10);
			c.keepAspectRatio = keep;
		}).guiTexture;
	}

	// The inset goes to its anchor, scaled from 1024x768 (here 2 x 1), aspect kept or not, plus its offset.
	[Fact]
	public void SnapGuiTextureAtAnchor()
	{
		Screen.SetResolution(2048, 768, true);
		GUITexture kept = Snap(true), free = Snap(false);
		Player.Frame(0.02f);
		// 2048x768 gives factors of 2 and 1. Kept aspect uses 1 for the size, 100x50. The x offset
		// counts double: 2048 − 100 − 20 = 1928. y is 768 − 50 − 10 = 708.
		AssertRect(1928, 708, 100, 50, kept.pixelInset);
		// With a free aspect the width doubles to 200: 2048 − 200 − 20 = 1828.
		AssertRect(1828, 708, 200, 50, free.pixelInset);
	}

	// A touch on the GUITexture sends its message once until released.
	[Fact]
	public void GuiTextureTouchSendsOnce()
	{
		Make<GuiTextureSendMessage>(c => {
			c.guiTexture.pixelInset = new Rect(0, 0, 100, 100);
			c.message = "Ping";
			c.messageTarget = inbox.transform;
		});
		Input.SetTouches(Finger(50, 50, TouchPhase.Began));
		Player.Frame(0.02f);
		Player.Frame(0.02f);
		// Holding the touch over two frames sends one message.
		Assert.Single(inbox.got);
		Input.SetTouches();
		Player.Frame(0.02f);
		Input.SetTouches(Finger(50, 50, TouchPhase.Began));
		Player.Frame(0.02f);
		// Only a release followed by a new touch sends again.
		Assert.Equal(new[] { "Ping", "Ping" }, inbox.got);
	}

	// The camera's pixel rect follows its UI rect, y from the bottom, when the screen size changes.
	[Fact]
	public void CameraViewportFollowsScreen()
	{
		Camera cam = Make<TelletiaCameraViewport>(c => c.area = Area(400, 300, TextAnchor.UpperRight)).camera;
		Player.Frame(0.02f);
		// The upper right 400x300 area is GUI (400, 0). The pixel rect counts y from the bottom:
		// 600 − 0 − 300 = 300.
		AssertRect(400, 300, 400, 300, cam.pixelRect);
		Screen.SetResolution(1000, 600, true);
		Player.Frame(0.02f);
		// On a 1000 wide screen, the area moves to x 1000 − 400 = 600.
		AssertRect(600, 300, 400, 300, cam.pixelRect);
	}
}
