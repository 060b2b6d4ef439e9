using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The GUI jobs (J1-J17), driven through the engine stand-in's Player.
public class GuiTests
{
	public GuiTests()
	{
		Player.Reset();
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	static void AssertRect(float x, float y, float w, float h, Rect r)
	{
		Assert.Equal(x, r.x, 0.01f);
		Assert.Equal(y, r.y, 0.01f);
		Assert.Equal(w, r.width, 0.01f);
		Assert.Equal(h, r.height, 0.01f);
	}

	// J1: a texture in a 200x100 area of a 1024x768 UI on an 800x400 screen, aspect kept or not.
	[Fact]
	public void ScaledUiDrawsThroughTheMatrix()
	{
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
		AssertRect(0, 0, 104.167f, 52.083f, Player.Drawn.Find(d => d.Kind == "Texture").Rect);
		ui.keepAspectRatio = false;
		Player.Frame(0.02f);
		AssertRect(0, 0, 156.25f, 52.083f, Player.Drawn.Find(d => d.Kind == "Texture").Rect);
		AssertRect(78.125f, 26.04f, 78.125f, 26.04f, ui.mapToNativeCoord(new Rect(100, 50, 100, 50)));
	}

	[Fact]
	public void UiRectAnchorsAndFitting()
	{
		Screen.SetResolution(800, 600, true);
		TelletiaUiRect r = new TelletiaUiRect { size = new Vector2(100, 50), anchorOffset = new Vector2(-10, -10), uiAnchor = TextAnchor.LowerRight };
		AssertRect(690, 540, 100, 50, r.uiRect);
		r.autoAlign = false;
		AssertRect(790, 590, 100, 50, r.uiRect);
		r = new TelletiaUiRect { size = new Vector2(100, 50), uiAnchor = TextAnchor.MiddleCenter };
		AssertRect(350, 275, 100, 50, r.uiRect);
		r.uiAnchor = TextAnchor.UpperRight;
		AssertRect(700, 0, 100, 50, r.uiRect);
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
		Screen.orientation = ScreenOrientation.Portrait;
		Assert.Equal(new Vector2(768, 1024), ui.MyScreenCustomSize);
		ui.autorotationSupport = TelletiaUiManager.TelletiaAutorotationSupport.UseCustomSize;
		Assert.Equal(new Vector2(600, 900), ui.MyScreenCustomSize);
		ui.autorotationSupport = TelletiaUiManager.TelletiaAutorotationSupport.DoNothing;
		Assert.Equal(new Vector2(1024, 768), ui.MyScreenCustomSize);
	}

	// J7: a Yes/No window raises the event with its id and button and stays; an Ok window goes on Ok.
	[Fact]
	public void WindowButtonsRaiseTheEvent()
	{
		MyGuiWindowManager windows = MyGuiWindowManager.instance;
		WindowManagerEvent raised = null;
		windows.onButtonWindowChanged += (sender, e) => raised = e;
		windows.createMessageWindow(7, new Vector2(300, 150), "Title", "Go on?", MyGuiWindowManager.WindowType.YesNoBtn);
		Player.Frame(0.02f);
		Player.Click("Yes");
		Player.Frame(0.02f);
		Assert.Equal(7, raised.windowID);
		Assert.Equal(MyGuiWindowManager.WindowBtnState.Yes, raised.buttonState);
		Assert.Equal(MyGuiWindowManager.WindowBtnState.Yes, windows.getWindowBtnState(7));
		Assert.True(windows.isWindowVisible(7));
		windows.removeAllWindow();
		windows.createMessageWindow(8, new Rect(10, 10, 300, 150), "Info", "Done", MyGuiWindowManager.WindowType.okBtn);
		Player.Frame(0.02f);
		Player.Click("Ok");
		Player.Frame(0.02f);
		Assert.Equal(MyGuiWindowManager.WindowBtnState.Ok, raised.buttonState);
		Assert.False(windows.isAnyWindowVisible());
	}
}
