/*
 * Keeps a set of immediate-mode GUI message windows keyed by integer ID. Each window lives in
 * parallel dictionaries that the createMessageWindow overloads fill and removeWindow or
 * removeAllWindow empty together. OnGUI draws the registered windows through DoMyWindow, which
 * lays out the optional image, the scrollable message from drawLabel and the buttons for the
 * window type. A button press raises onButtonWindowChanged through updateListeners. Apart from
 * okBtn, closing the window is left to the caller. Update turns single-finger drags over a
 * window's rect into scroll offsets for its message.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Telletia/GUI/GUI Windows Manager")]
public class MyGuiWindowManager : MonoBehaviour
{
    public enum WindowType
    {
        normal,
        okBtn,
        OkCancelBtn,
        YesNoBtn,
    }

    public enum WindowBtnState
	{
		none,
		Ok,
		Yes,
		No,
		Cancel,
	}

	public enum ImagePosition
	{
		top,
		left,
		right,
		bottom,
	}

	public enum ImageAlignment
	{
		top_or_left,
		center,
		bottom_or_right,
	}

	public delegate void WindowManagerEventHandler(object sender, WindowManagerEvent e);
	public event WindowManagerEventHandler onButtonWindowChanged;

	public GUISkin windowSkin;
    public bool useBackground;
    public Texture background;
    public TelletiaUiManager uiManager;
	
	/// <summary>
	/// rectDict is the master list of open windows. Every create overload also fills the title,
	/// message, type, button state and scroll entries. centerDict and the image dictionaries are
	/// filled only by some overloads.
	/// </summary>
	private Dictionary<int,bool> centerDict = new Dictionary<int,bool>();
	private Dictionary<int,Rect> rectDict = new Dictionary<int,Rect>();
	private Dictionary<int,string> titleDict = new Dictionary<int,string>();
	private Dictionary<int,string> msgDict = new Dictionary<int,string>();
	private Dictionary<int,WindowType> typeDict = new Dictionary<int,WindowType>();
	private Dictionary<int,WindowBtnState> btnStateDict = new Dictionary<int,WindowBtnState>();
	private Dictionary<int,Texture> imageTexDict = new Dictionary<int,Texture>();
	private Dictionary<int,ImagePosition> imagePosDict = new Dictionary<int,ImagePosition>();
	private Dictionary<int,TextAnchor> imageAlignDict = new Dictionary<int,TextAnchor>();
	private Dictionary<int,float> imageRotateSpeedDict = new Dictionary<int,float>();
	private Dictionary<int,Vector2> scrollViewPos = new Dictionary<int,Vector2>();

	private static MyGuiWindowManager s_Instance = null;
	/// <summary>
	/// Returns the cached manager, else the first one found in the scene, else one added to a new
	/// GameObject, so a caller gets a component even in an empty scene.
	/// </summary>
	public static MyGuiWindowManager instance
	{
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MyGuiWindowManager)) as MyGuiWindowManager;
            }

            if (s_Instance == null)
            {
                GameObject obj = new GameObject("MyGuiWindowManager");
                s_Instance = obj.AddComponent(typeof(MyGuiWindowManager)) as MyGuiWindowManager;
				Debug.Log ("Could not locate an AManager object. \n MyGuiWindowManager was Generated Automaticly.");
            }

            return s_Instance;
        }
    }

	public string OkBtnLabel	   = "Ok";
	public string YesBtnLabel      = "Yes";
	public string NoBtnLabel	   = "No";
	public string CancelBtnLabel   = "Cancel";

	public string useWindowStyle = "window";
	public string useMessageStyle = "Label";
	public string useButtonStyle = "Button";

	public bool interceptMouseEvent = true;
	public bool drawOnlyOneWindow = true;

	private List<Touch> previousTouches = new List<Touch>();
	
    /// <summary>
    /// Clearing the cache means any later access to instance searches the scene again.
    /// </summary>
    void OnApplicationQuit()
	{
		s_Instance = null;
	}

    /// <summary>
    /// The most recently awakened manager replaces any cached one.
    /// </summary>
    void Awake()
	{
		s_Instance = this;
	}

	void Start () 
	{
	}

	void Update () {
		// Only single-finger input scrolls. The finger's y is flipped because touch positions
		// count from the bottom of the screen, while GUI rects count from the top.
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);

			Vector2 touchPosition = touch.position;
			touchPosition.y = Screen.height - touchPosition.y;
			Vector2 estimatePosition = EstimatedTouchDeltaPosition(Input.GetTouch (0));
			
			// Each window whose rect contains the touch gets the finger's movement since last
			// frame added to its scroll offset. For example, a finger moving from (100,200) to
			// (100,230) adds (0,30). Every create overload adds a scrollViewPos entry, so this
			// lookup finds one.
			foreach (int id in rectDict.Keys){
				Rect rect = rectDict[id];
				if(rect.Contains(touchPosition))
				{
					scrollViewPos[id] += estimatePosition;
				}
			}
		}

		// Runs every frame, even without touches, so the next frame's delta compares against this
		// frame's positions.
		UpdatePreviousTouch ();
	}

	/// <summary>
	/// Matches fingers by fingerId against last frame's touches. It returns zero for a finger that
	/// was not down then, so a new touch does not jump the scroll.
	/// </summary>
	private Vector2 EstimatedTouchDeltaPosition(Touch touchInput)
	{
		int index = previousTouches.FindIndex(obj => obj.fingerId == touchInput.fingerId);
		if (index != -1) return touchInput.position - previousTouches[index].position;
		else			 return Vector2.zero;
	}

	/// <summary>
	/// Touch is a struct, so the new list holds this frame's values.
	/// </summary>
	private void UpdatePreviousTouch()
	{
		if (Input.touchCount <= 0) previousTouches.Clear ();
		else	previousTouches = new List<Touch> (Input.touches);
	}

	void OnGUI()
	{
		GUI.skin = windowSkin;

        // Set UiMatrix 
        if (uiManager != null) uiManager.setUiMatrix();

        // IDs are copied to an array because the loop writes rectDict[id] back, and changing a
        // dictionary while enumerating its Keys throws.
        int[] windowsIDs = new int[rectDict.Count];
        rectDict.Keys.CopyTo(windowsIDs, 0);
        
        if (windowsIDs.Length != 0)
        {
            // Draw the entire-scren backgorund texture if any screen is about to be drawn
            if (useBackground && background != null)
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
        }

        // Centered windows are recentred on every pass, so they follow screen size changes.
        // GUILayout.Window returns the window's new rect, which is stored for the next pass. With
        // drawOnlyOneWindow set, only the first ID in the key enumeration is drawn.
        foreach (int id in windowsIDs)
		{     
            // Center window if asked to do so
            if (centerDict.ContainsKey(id))
				centerWindowsId(id);

            // Draw the window
			rectDict[id] = GUILayout.Window(id, rectDict[id], DoMyWindow, titleDict[id], GUI.skin.FindStyle(useWindowStyle));

			// Stop drawing windows if asked to do so.
			if (drawOnlyOneWindow) break;
		}

        // If Uses mouse events, consume the current mouse event while any window is shown
        if (interceptMouseEvent && windowsIDs.Length > 0 && Event.current.isMouse)
            Event.current.Use();
	}

    /// <summary>
    /// Tells whether a window is visible or not.
    /// </summary>
	public bool isWindowVisible(int ID)
	{
		return rectDict.ContainsKey(ID);
	}

    /// <summary>
    /// Tells whether any window is visible or not.
    /// </summary>
    public bool isAnyWindowVisible()
	{
        return (rectDict.Count > 0);
	}

	/// <summary>
	/// Rect is a struct, so the changed copy must be written back to take effect.
	/// </summary>
	private void centerWindowsId(int ID)
	{
		Rect windowRect = rectDict[ID];
		windowRect.center =  (new Vector2(Screen.width, Screen.height))/2;
		rectDict[ID] = windowRect;
	}

    /// <summary>
    /// Creates a Message Window that will be centered on the screen.
    /// </summary>
	public void createMessageWindow(int ID, Vector2 size, string title, string message, WindowType winType)
	{
		// For a 400x150 window on a 1280x720 screen, x = 440 and y = 285. OnGUI later recentres it
		// anyway because of the centerDict entry. A duplicate ID throws here already.
		centerDict.Add (ID, true);
		Rect rect = new Rect (0, 0, size.x, size.y);
		rect.x = (Screen.width  - size.x)/2;
		rect.y = (Screen.height - size.y)/2;
		createMessageWindow (ID, rect, title, message, winType);
	}

    /// <summary>
    /// Creates a Message Window with a custom rect.
    /// </summary>
	public void createMessageWindow(int ID, Rect rect, string title, string message, WindowType winType)
	{
		// The ID must be new, because Dictionary.Add throws on a key that is already present.
		// Callers remove the ID first when it may still be open.
		rectDict.Add (ID, rect);
		titleDict.Add (ID, title);
		msgDict.Add (ID, message);
		typeDict.Add (ID, winType);
		btnStateDict.Add (ID, WindowBtnState.none);
		scrollViewPos.Add (ID, Vector2.zero);
	}

    /// <summary>
    /// Creates a Image Window that will be centered on the screen.
    /// </summary>
	public void createMessageWindow(int ID, Vector2 size, string title, string message, Texture image, ImagePosition pos, TextAnchor imageAlign, float rotationSpeed, WindowType winType)
	{		
		// Forwards to the rotating-image overload, so an image window created this way always gets
		// a rotation speed entry and spins unless the speed is 0.
		centerDict.Add (ID, true);
		Rect rect = new Rect (0, 0, size.x, size.y);
		rect.x = (Screen.width  - size.x)/2;
		rect.y = (Screen.height - size.y)/2;
		createMessageWindow (ID, rect, title, message, image, pos, imageAlign, rotationSpeed, winType);
	}

    /// <summary>
    /// Creates a Image Message Window with a custom rect.
    /// </summary>
	public void createMessageWindow(int ID, Rect rect, string title, string message, Texture image, ImagePosition pos, TextAnchor imageAlign, WindowType winType)
	{
		// No rotation speed is stored, so DoMyWindow draws the image still. No centerDict entry is
		// added, so the rect stays where it was given.
		rectDict.Add (ID, rect);
		titleDict.Add (ID, title);
		msgDict.Add (ID, message);
		typeDict.Add (ID, winType);
		btnStateDict.Add (ID, WindowBtnState.none);
		imageTexDict.Add (ID, image);
		imagePosDict.Add (ID, pos);
		imageAlignDict.Add (ID, imageAlign);
		scrollViewPos.Add (ID, Vector2.zero);
		
	}

    /// <summary>
    /// Creates a Message Window that spins the image with a custom rect.
    /// </summary>
	public void createMessageWindow(int ID, Rect rect, string title, string message, Texture image, ImagePosition pos, TextAnchor imageAlign, float rotationSpeed, WindowType winType)
	{
		// The stored rotation speed makes DoMyWindow turn the image by speed times Time.time
		// degrees.
		rectDict.Add (ID, rect);
		titleDict.Add (ID, title);
		msgDict.Add (ID, message);
		typeDict.Add (ID, winType);
		btnStateDict.Add (ID, WindowBtnState.none);
		imageTexDict.Add (ID, image);
		imagePosDict.Add (ID, pos);
		imageAlignDict.Add (ID, imageAlign);
		imageRotateSpeedDict.Add (ID, rotationSpeed);
		scrollViewPos.Add (ID, Vector2.zero);
		
	}

    /// <summary>
    /// Removes a window by Id.
    /// </summary>
	public void removeWindow(int ID)
	{
		// Removing a missing key does nothing, so this works for windows from any overload and for
		// IDs that are not open.
		centerDict.Remove (ID);
		rectDict.Remove (ID);
		titleDict.Remove (ID);
		msgDict.Remove (ID);
		typeDict.Remove (ID);
		btnStateDict.Remove (ID);
		imageTexDict.Remove (ID);
		imagePosDict.Remove (ID);
		imageAlignDict.Remove (ID);
		imageRotateSpeedDict.Remove (ID);
		scrollViewPos.Remove (ID);
	}

    
    /// <summary>
    /// Removes all the visible windows.
    /// </summary>
	public void removeAllWindow()
	{
		centerDict.Clear ();
		rectDict.Clear ();
		titleDict.Clear ();
		msgDict.Clear ();
		typeDict.Clear ();
		btnStateDict.Clear ();
		imageTexDict.Clear ();
		imagePosDict.Clear ();
		imageAlignDict.Clear ();
		imageRotateSpeedDict.Clear ();
		scrollViewPos.Clear ();
	}

    /// <summary>
    /// Gets the state of a dialog button. State is state.none if no button was pressed.
    /// </summary>
    public WindowBtnState getWindowBtnState(int ID)
    {
        // An unknown or already removed ID reports none, the same as a window with no press yet.
        if (btnStateDict.ContainsKey(ID))
            return btnStateDict[ID];
        return WindowBtnState.none;
    }
    
    /// <summary>
    /// The image position picks the layout. Top and bottom stack the image and the message
    /// vertically. Left and right place them side by side in a horizontal group. The button row
    /// follows in every case.
    /// </summary>
    private void DoMyWindow(int windowID)
	{
		GUI.BringWindowToFront (windowID);

		if(imageTexDict.ContainsKey(windowID))
		{// Custom Label onlf if there is an image 
			if(imagePosDict[windowID] == ImagePosition.top)
			{
				// Set image style
				GUIStyle style = GUI.skin.FindStyle(useMessageStyle);
				// drawLabel uses this same style object from the skin. The alignment is therefore
				// switched to the image alignment only for the image and then restored; without
				// the restore, the message text would take the image alignment.
				TextAnchor oldAnchor = style.alignment;
				style.alignment = imageAlignDict[windowID];

				if(imageRotateSpeedDict.ContainsKey(windowID))
				{
					// The rect is reserved at the label style's size, then GUI.matrix is rotated
					// about its centre. For example, speed 90 at Time.time 2 gives 180 degrees.
					// The matrix is restored so later controls are not rotated.
					Rect rect = GUILayoutUtility.GetRect(new GUIContent(imageTexDict[windowID]), GUI.skin.label);
					Matrix4x4 oldMatrix = GUI.matrix;
					GUIUtility.RotateAroundPivot(imageRotateSpeedDict[windowID] * Time.time, rect.center);
					GUI.Label(rect, imageTexDict[windowID], style);
					GUI.matrix = oldMatrix;
				}
				else GUILayout.Label( imageTexDict[windowID], style );

				// Revert image style
				style.alignment = oldAnchor;

                drawLabel(windowID);
                
            }
			else if(imagePosDict[windowID] == ImagePosition.left)
			{
				GUILayout.BeginHorizontal();

				// Set image style
				GUIStyle style = GUI.skin.FindStyle(useMessageStyle);
				TextAnchor oldAnchor = style.alignment;
				style.alignment = imageAlignDict[windowID];
				
				if(imageRotateSpeedDict.ContainsKey(windowID))
				{
					Rect rect = GUILayoutUtility.GetRect(new GUIContent(imageTexDict[windowID]), GUI.skin.label);
					Matrix4x4 oldMatrix = GUI.matrix;
					GUIUtility.RotateAroundPivot(imageRotateSpeedDict[windowID] * Time.time, rect.center);
					GUI.Label(rect, imageTexDict[windowID], style);
					GUI.matrix = oldMatrix;
				}
				else GUILayout.Label( imageTexDict[windowID], style );

				// Revert image style
				style.alignment = oldAnchor;

                drawLabel(windowID);

                GUILayout.EndHorizontal ();
			}
			else if(imagePosDict[windowID] == ImagePosition.right)
			{
				GUILayout.BeginHorizontal();

                // Drawing the message first puts the image on the right side of the horizontal
                // group.
                drawLabel(windowID);

                // Set image style
                GUIStyle style = GUI.skin.FindStyle(useMessageStyle);
				TextAnchor oldAnchor = style.alignment;
				style.alignment = imageAlignDict[windowID];
				
				if(imageRotateSpeedDict.ContainsKey(windowID))
				{
					Rect rect = GUILayoutUtility.GetRect(new GUIContent(imageTexDict[windowID]), GUI.skin.label);
					Matrix4x4 oldMatrix = GUI.matrix;
					GUIUtility.RotateAroundPivot(imageRotateSpeedDict[windowID] * Time.time, rect.center);
					GUI.Label(rect, imageTexDict[windowID], style);
					GUI.matrix = oldMatrix;
				}
				else GUILayout.Label( imageTexDict[windowID], style );
				
				// Revert image style
				style.alignment = oldAnchor;
				
				GUILayout.EndHorizontal ();
			}
			else if(imagePosDict[windowID] == ImagePosition.bottom)
			{
                // With no horizontal group, the image lands below the message.
                drawLabel(windowID);

                // Set image style
                GUIStyle style = GUI.skin.FindStyle(useMessageStyle);
				TextAnchor oldAnchor = style.alignment;
				style.alignment = imageAlignDict[windowID];
				
				if(imageRotateSpeedDict.ContainsKey(windowID))
				{
					Rect rect = GUILayoutUtility.GetRect(new GUIContent(imageTexDict[windowID]), GUI.skin.label);
					Matrix4x4 oldMatrix = GUI.matrix;
					GUIUtility.RotateAroundPivot(imageRotateSpeedDict[windowID] * Time.time, rect.center);
					GUI.Label(rect, imageTexDict[windowID], style);
					GUI.matrix = oldMatrix;
				}
				else GUILayout.Label( imageTexDict[windowID], style );
				
				// Revert image style
				style.alignment = oldAnchor;

			}
		}
		else
        {
            drawLabel(windowID);
        }

        // FlexibleSpace takes the leftover width, pushing the buttons to the right edge.
        GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUIStyle btnStyle = GUI.skin.FindStyle(useButtonStyle);
		switch (typeDict[windowID]) 
		{
			// okBtn notifies listeners and closes the window itself. Its state is not stored, so
			// getWindowBtnState returns none afterwards.
			case WindowType.okBtn:
				if(GUILayout.Button(OkBtnLabel, btnStyle))
				{
					updateListeners(windowID, WindowBtnState.Ok);
					removeWindow(windowID);
				}
			break;
			// These types store the pressed state and notify listeners, but the window stays open
			// until the caller removes it.
			case WindowType.OkCancelBtn:
				if(GUILayout.Button(OkBtnLabel, btnStyle))
				{
					btnStateDict[windowID] = WindowBtnState.Ok;
					updateListeners(windowID, WindowBtnState.Ok);
				}
				if(GUILayout.Button(CancelBtnLabel, btnStyle))
				{
					btnStateDict[windowID] = WindowBtnState.Cancel;				
					updateListeners(windowID, WindowBtnState.Cancel);
				}
			break;
			case WindowType.YesNoBtn:
				if(GUILayout.Button(YesBtnLabel, btnStyle))
				{
					btnStateDict[windowID] = WindowBtnState.Yes;	
					updateListeners(windowID, WindowBtnState.Yes);
				}
				if(GUILayout.Button(NoBtnLabel, btnStyle))
				{	
					btnStateDict[windowID] = WindowBtnState.No;	
					updateListeners(windowID, WindowBtnState.No);
				}
			break;
			// normal windows have no buttons and close only through removeWindow or
			// removeAllWindow.
			default:
			break;
		}

		GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Draws a scrollable and elastic label.
    /// </summary>
    private void drawLabel(int windowID)
    {
        // The scroll offset is kept per window, so it survives between frames and can also be
        // moved by touch drags in Update.
        scrollViewPos[windowID] = GUILayout.BeginScrollView(
            scrollViewPos[windowID],
            GUILayout.ExpandWidth(true),
            GUILayout.ExpandHeight(true)
            );
			
        GUILayout.Label(msgDict[windowID],
                GUI.skin.FindStyle(useMessageStyle),
                GUILayout.ExpandWidth(true),
                GUILayout.ExpandHeight(true)
            );

        GUILayout.EndScrollView();
    }

	private void updateListeners(int windowID, WindowBtnState buttonState)
	{
		// The null check covers the case with no subscribers.
		if (onButtonWindowChanged != null)
		{
			onButtonWindowChanged(this, new WindowManagerEvent(windowID, buttonState));				
		}
	}
}

/// <summary>
/// Event payload. Its fields are internal, so code in the same assembly reads them, as
/// AndroidExitBehaviour does.
/// </summary>
public class WindowManagerEvent : EventArgs 
{
    internal int windowID;
    internal MyGuiWindowManager.WindowBtnState buttonState;
	
	public WindowManagerEvent(int windowID, MyGuiWindowManager.WindowBtnState buttonState) 
	{
        this.windowID = windowID;
        this.buttonState = buttonState;
    }
}
