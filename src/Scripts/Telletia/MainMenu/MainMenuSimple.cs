/*
 * A toggle button at an anchored screen position opens and closes a menu whose items sit in a
 * horizontal row beside it and a vertical column below it. Start places the toggle, then calls
 * InitItem on every item before summing sizes, so unset item sizes already hold the menu's
 * itemSize. Update advances each item's fade by frame time. OnGUI draws visible items at their
 * current alpha and offset, applies group selection, records the last clicked item, draws the
 * toggle and shows a tooltip. OpenMenu and CloseMenu either start fades or snap items, and then
 * send the open or close message.
 */
using UnityEngine;

[System.Serializable]
public class MainMenuItem
{
	// Item name
	public string name;
	
	public Vector2 size;
	public GUIContent itemContent;
	
	public SendMessageObject message;
	public float fadeInTime = 0;
	public float fadeInDelay = 0;
	public Vector2 offsetPosIn;
	public float fadeOutTime = 0;
	public float fadeOutDelay = 0;
	public Vector2 offsetPosOut;
	public string styleName = "Button";
	
	public bool isVisible = true;
	/// <summary>
	/// -1 means ungrouped; items sharing any other value act as one radio group across both the
	/// horizontal and vertical lists.
	/// </summary>
	public int groupButton = -1;
	public bool isActive = false;
	private float currentAlpha = 0;
	private bool isFadingIn = false;
	private bool isFadingOut = false;
	private float currentTime = 0f;
	private Vector2 currentOffset;
	private GUIStyle defaultStyle, itemStyle;
	private MainMenuSimple menu;
	
	/// <summary>
	/// Empty styleName falls back to the menu's useStyle, and itemStyle stays null when the menu
	/// has no guiSkin. The found style is kept as defaultStyle for ResetStyle. A zero size takes
	/// the menu's itemSize. When the menu does not auto-open, items start at their fade-out offset.
	/// </summary>
	public void InitItem(MainMenuSimple _menu)
	{
		menu = _menu;
		if (styleName == string.Empty)
			styleName = menu.useStyle;
		if (menu.guiSkin != null)
			itemStyle = menu.guiSkin.FindStyle(styleName);
		defaultStyle = itemStyle;
		if (size == Vector2.zero)
			size = menu.itemSize;
		if (!menu.autoOpen)
		{
			currentOffset = new Vector2 (offsetPosOut.x, offsetPosOut.y);
		}
	}


	/// <summary>
	/// Time accumulates only while a fade runs, and nothing changes before the delay passes.
	/// Example: fadeInDelay 0.5, fadeInTime 1 and currentTime 1.0 give state 0.5, alpha 0.5 and an
	/// offset halfway from offsetPosIn to zero. A zero fade time is caught by the first test, so
	/// the division is never reached with it.
	/// </summary>
	public void UpdateItem(float myTime)
	{
		if (isFadingIn)
		{
			currentTime += myTime;
			if (currentTime >= this.fadeInTime + this.fadeInDelay)
			{
				isFadingIn = false;
				currentAlpha = 1.0f;
				currentOffset = new Vector2 (0, 0);
			}
			else if (currentTime >= this.fadeInDelay)
			{
				float currentState = (currentTime-this.fadeInDelay)/this.fadeInTime;
				currentAlpha = currentState;
				currentOffset = new Vector2 ( Mathf.Lerp(offsetPosIn.x, 0, currentState), Mathf.Lerp(offsetPosIn.y, 0, currentState)) ;
			}
		}
		else if(isFadingOut)
		{
			currentTime += myTime;
			if (currentTime >= this.fadeOutTime + this.fadeOutDelay)
			{
				isFadingOut = false;
				currentAlpha = 0;
				currentOffset = new Vector2 (offsetPosOut.x, offsetPosOut.y );
			}
			else if (currentTime >= this.fadeOutDelay)
			{
				float currentState = (currentTime-this.fadeOutDelay)/this.fadeOutTime;
				currentAlpha = 1-currentState;
				// The offset is interpolated by alpha, so it starts at zero and slides to
				// offsetPosOut as alpha falls to 0.
				currentOffset = new Vector2 ( Mathf.Lerp(offsetPosOut.x, 0, currentAlpha), Mathf.Lerp(offsetPosOut.y, 0, currentAlpha)) ;
			}
		}
	}
	
	/// <summary>
	/// Alpha restarts at 0, so showItem hides the item until the delay has passed; the offset keeps
	/// its previous value until then.
	/// </summary>
	public void FadeIn()
	{
		currentAlpha = 0;
		currentTime = 0.0f;
		isFadingIn = true;
		isFadingOut = false;
	}
	
	public void FadeOut()
	{
		currentAlpha = 1;
		currentTime = 0.0f;
		isFadingIn = false;
		isFadingOut = true;
	}
	
	/// <summary>
	/// Snaps to fully open at zero offset without touching the timer.
	/// </summary>
	public void OpenImmediate()
	{
		isFadingIn = false;
		currentAlpha = 1;
		currentOffset = new Vector2 (0, 0);
	}
	
	public void CloseImmediate()
	{
		isFadingOut = false;
		currentAlpha = 0;
	}
	
	/// <summary>
	/// Zero alpha skips drawing entirely, so the item takes no layout space. The click counts only
	/// while fully faded in; the item's message is sent and true is returned. GUI.color is left at
	/// this item's alpha, and OnGUI resets it after both lists.
	/// </summary>
	public bool showItem()
	{
		if (currentAlpha == 0)
			return false;
		
		Matrix4x4 previousMatrix = GUI.matrix;
		
		// The offset is multiplied onto the current matrix, so the ui manager's matrix and the
		// menu's slide still apply.
		GUI.matrix = previousMatrix * Matrix4x4.TRS (currentOffset, Quaternion.identity, new Vector3(1,1,1));
		GUI.color = new Color (1.0f, 1.0f, 1.0f, currentAlpha);
		// Only text and image are copied, so a tooltip on itemContent does not reach GUI.tooltip.
		GUIContent _content = new GUIContent(itemContent.text, itemContent.image);
		bool newState = GUILayout.Toggle(isActive, _content, itemStyle, GUILayout.Width(size.x), GUILayout.Height(size.y));

		if (newState != isActive && currentAlpha >= 1)
		{
			this.message.Send();
			return true;
		}
		
		GUI.matrix = previousMatrix;
		return false;
	}

	public Vector2 GetCurrentOffset()
	{
		return currentOffset;
	}


	// Change GUIStyle
	public void ChangeStyle(string newStyleName)
	{
		itemStyle = menu.guiSkin.FindStyle (newStyleName);
	}

	// Change GUIStyle
	public void ResetStyle()
	{
		itemStyle = defaultStyle;
	}
}

[AddComponentMenu("Telletia/GUI/Main Menu Simple")]
public class MainMenuSimple : MonoBehaviour
{
	// Use a different GUISkin for this GUI
	public GUISkin guiSkin = null;
	// Override default GUI depth
	public int guiDepth;
	
	/// <summary>
	/// OnEnable opens the menu when this is set, fading only if autoOpenAnime is set.
	/// </summary>
	public bool autoOpen = false;
	
	public bool autoOpenAnime = false;
	
	public TextAnchor anchor;
	public Vector2 anchorOffset;
	/// <summary>
	/// Translation applied to the whole menu while open when animateMenu is on; transitions
	/// interpolate between zero and this value.
	/// </summary>
	public Vector2 anchorAnimationOffsetPos = new Vector2(0,0);

	public bool animateMenu = false;
	public float AnimationTransitionTime;
	private float currentTime = 0;
	/// <summary>
	/// Set by faded opens and closes and cleared in OnGUI once currentTime passes
	/// AnimationTransitionTime.
	/// </summary>
	private bool doTransition;

	// Menu size
	public Vector2 menuSize = new Vector2(100, 100);
	private Rect menuRect;
	// Menu between Item
	public float spacing;
	
	public SendMessageObject onOpenMenuMessage = null;
	public SendMessageObject onCloseMenuMessage = null;
	
	// Menu orientation, true = right to left or down to up
	public bool invertHorizontal = false;
	public MainMenuItem[] horizontalItems;
	
	// Menu orientation, true = right to left or down to up
	public bool invertVertical= false;
	public MainMenuItem[] verticalItems;
	
	
	// Item Size
	public Vector2 itemSize = new Vector2(100, 100);
	// Menu toggle GUIContent while opened
	public GUIContent onContent = new GUIContent("Set Off");
	// Menu toggle GUIContent while closed
	public GUIContent offContent = new GUIContent("Set On");
	
	/// <summary>
	/// Computed once in Start from the screen size at that time.
	/// </summary>
	private Rect horizontalRect, verticalRect;
	
	private bool state = false;
	
	[HideInInspector]
	public bool useCustomScreenSize = false;
	[HideInInspector]
	public Vector2 screenSize = new Vector2(1024, 768);
	private Vector2 guiRatio = Vector2.one;
	
	public TelletiaUiManager uiManager;
	
	// single item style
	public string useStyle="Button";
	private GUIStyle style;
	
	// tooltip
	private bool tooltipActive = false;
	private string tooltipString = string.Empty;
	
	// menu can be blocked
	private bool blockMainMenu = false;
	
	// returns the last clicked item
	private MainMenuItem lastItem;
	
	// menu can masked by other GUI
	private bool isMasked = false;
	
	public bool BlockMainMenu
	{
		get { return blockMainMenu; }
		set { blockMainMenu = value; }
	}
	
	public bool IsMasked
	{
		get { return isMasked; }
		set { isMasked = value; }
	}
	
	/// <summary>
	/// Screen.width / 2 is integer division. Example: MiddleCenter on a 1024x768 screen with
	/// anchorOffset (-50, -50) gives a toggle at (462, 334).
	/// </summary>
	void initMenuRect()
	{
		if (anchor == TextAnchor.UpperLeft ||
			anchor == TextAnchor.MiddleLeft ||
			anchor == TextAnchor.LowerLeft)
		{
			menuRect.x = anchorOffset.x;
		}
		else if (anchor == TextAnchor.UpperCenter ||
				 anchor == TextAnchor.MiddleCenter ||
				 anchor == TextAnchor.LowerCenter)
		{
			menuRect.x = Screen.width / 2 + anchorOffset.x;
		}
		else if (anchor == TextAnchor.UpperRight ||
				 anchor == TextAnchor.MiddleRight ||
				 anchor == TextAnchor.LowerRight)
		{
			menuRect.x = Screen.width + anchorOffset.x;
		}
		
		if (anchor == TextAnchor.UpperLeft ||
			anchor == TextAnchor.UpperCenter ||
			anchor == TextAnchor.UpperRight)
		{
			menuRect.y = anchorOffset.y;
		}
		else if (anchor == TextAnchor.MiddleLeft ||
			anchor == TextAnchor.MiddleCenter ||
			anchor == TextAnchor.MiddleRight)
		{
			menuRect.y = Screen.height / 2 + anchorOffset.y;
		}
		else if (anchor == TextAnchor.LowerLeft ||
			anchor == TextAnchor.LowerCenter ||
			anchor == TextAnchor.LowerRight)
		{
			menuRect.y = Screen.height + anchorOffset.y;
		}
		
		menuRect.width = menuSize.x;
		menuRect.height = menuSize.y;
	}
	
	/// <summary>
	/// Each item adds its size plus spacing, trailing spacing included; two items 100 wide with
	/// spacing 10 make the row 220 wide. The row's height is the tallest item and the column's
	/// width the widest. Inverting puts the row so it ends at the toggle's left edge, or the column
	/// so it ends at its top edge.
	/// </summary>
	void Start()
	{
		// calculate menu rect
		initMenuRect();
		
		horizontalRect.x = menuRect.x + menuRect.width + spacing;
		horizontalRect.y = menuRect.y;
		
		verticalRect.x = menuRect.x;
		verticalRect.y = menuRect.y + menuRect.height + spacing;
		
		float maxHeight = 0;
		
		foreach (MainMenuItem _item in horizontalItems)
		{
			_item.InitItem(this);
			horizontalRect.width += _item.size.x + spacing;

			if (_item.size.y >= maxHeight)
				maxHeight = _item.size.y;
		}
		horizontalRect.height = maxHeight;
		
		// item Vertical size
		float maxWidth = 0;
		foreach (MainMenuItem _item in verticalItems)
		{
			_item.InitItem(this);
			verticalRect.height += _item.size.y + spacing;
			
			if (_item.size.x >= maxWidth)
				maxWidth = _item.size.x;
		}
		verticalRect.width = maxWidth;
		
		if (invertHorizontal)
		{
			horizontalRect.x = menuRect.x - horizontalRect.width;
		}
		
		if (invertVertical)
		{
			verticalRect.y = menuRect.y - verticalRect.height;
		}
		
		if (guiSkin != null)
		{
			style = guiSkin.FindStyle(useStyle);
		}
	}
	
	/// <summary>
	/// On first enable this runs before Start, so items open before InitItem; InitItem only sets
	/// the offset when autoOpen is false, so this open is kept.
	/// </summary>
	void OnEnable ()
	{
		if (autoOpen)
		{
			OpenMenu(autoOpenAnime);
		}
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		
		foreach(MainMenuItem _item in horizontalItems)
		{
			_item.UpdateItem(deltaTime);
		}
		
		foreach(MainMenuItem _item in verticalItems)
		{
			_item.UpdateItem(deltaTime);
		}
	}
	
	
	
	void OnGUI()
	{
		// A masked menu draws nothing and takes no input.
		if (isMasked)
			return;
		
		// set gui skin
		GUI.skin = guiSkin;
		GUI.depth = guiDepth;
		
		if (uiManager!=null)
		{
			uiManager.setUiMatrix();
		}
		
		// The full offset is used when open without a running transition.
		Vector2 currentScreenOffset = anchorAnimationOffsetPos;
		if (animateMenu && doTransition)
		{
			if (state)
			{
				// Vector2.Lerp clamps its factor, so time past AnimationTransitionTime stays at
				// the end value.
				currentScreenOffset = Vector2.Lerp ( Vector2.zero, anchorAnimationOffsetPos, currentTime/AnimationTransitionTime);
			}
			else
			{
				currentScreenOffset = Vector2.Lerp ( anchorAnimationOffsetPos, Vector2.zero, currentTime/AnimationTransitionTime);
			}
			// OnGUI runs several times per frame, so time advances only on Repaint.
			if (Event.current.type == EventType.Repaint)
				currentTime += Time.deltaTime;
			// After a closing transition ends, neither branch applies and the menu is drawn
			// untranslated.
			if (currentTime > AnimationTransitionTime)
			{
				doTransition = false;
			}
			GUI.matrix *= Matrix4x4.TRS(currentScreenOffset, Quaternion.identity, Vector3.one);
		}
		else if (animateMenu && state)
		{
			GUI.matrix *= Matrix4x4.TRS(currentScreenOffset, Quaternion.identity, Vector3.one);
		}
		
		GUILayout.BeginArea(horizontalRect);
		GUILayout.BeginHorizontal();

		foreach(MainMenuItem _item in horizontalItems)
		{
			if (!_item.isVisible) continue;
			if (_item.showItem())
			{
				// Clears every item of the group in both lists, then marks the clicked one;
				// ungrouped items never change isActive here.
				if (_item.groupButton != -1)
				{
					SetAllHorizontalFalse(_item.groupButton);
					SetAllVerticalFalse(_item.groupButton);
					_item.isActive = true;
				}
				lastItem = _item;
			}
			GUILayout.Space(spacing);
		}
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(verticalRect);
		GUILayout.BeginVertical();
		
		foreach(MainMenuItem _item in verticalItems)
		{
			if (!_item.isVisible) continue;
			if (_item.showItem())
			{
				if (_item.groupButton != -1)
				{
					SetAllHorizontalFalse(_item.groupButton);
					SetAllVerticalFalse(_item.groupButton);
					_item.isActive = true;
				}
				lastItem = _item;
			}
			GUILayout.Space(spacing);
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();

		// Resets the alpha the last item left in GUI.color.
		GUI.color = Color.white;

		GUIContent _content;
		if (state)
			_content = new GUIContent (onContent.text, onContent.image);
		else
			_content = new GUIContent (offContent.text, offContent.image);
		bool newState = GUI.Toggle(menuRect, state, _content, style);

		// Open/Close menu
		if (newState != state && !blockMainMenu  )
		{
			state = newState;
			if (state)
				OpenMenu( true );
			else
				CloseMenu( true );
		}
		
		// Input.mousePosition counts y from the bottom, so it is subtracted from Screen.height to
		// get GUI coordinates, then shifted 15 right and 20 down.
		if (tooltipActive == true)
		{
			Rect tooltipRect;
			if (useCustomScreenSize)
			{
				tooltipRect = new Rect(Input.mousePosition.x/guiRatio.x+15, 
			                       Screen.height/guiRatio.y - Input.mousePosition.y/guiRatio.y + 20, 500, 100);
			}
			else tooltipRect = new Rect(Input.mousePosition.x+15, 
			                       Screen.height - Input.mousePosition.y + 20, 500, 100);
			
			GUILayout.BeginArea(tooltipRect);
			GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
			GUILayout.Label(tooltipString, GUI.skin.FindStyle("Tooltip"));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndArea();
		}
		
		// GUI.tooltip is read on Repaint, and the captured text is drawn on the following OnGUI
		// pass.
		if (Event.current.type == EventType.Repaint)
		{
			tooltipActive = GUI.tooltip != string.Empty;
			tooltipString = GUI.tooltip;
		}
	}

	public void SetAllHorizontalFalse(int groupButton)
	{
		foreach(MainMenuItem _item in horizontalItems)
		{
			if (_item.groupButton == groupButton)
				_item.isActive = false;
		}
	}
	public void SetAllVerticalFalse(int groupButton)
	{
		foreach(MainMenuItem _item in verticalItems)
		{
			if (_item.groupButton == groupButton)
				_item.isActive = false;
		}
	}

	/// <summary>
	/// Clears every item in the list regardless of group.
	/// </summary>
	public void SetAllHorizontalFalse()
	{
		foreach(MainMenuItem _item in horizontalItems)
		{
			_item.isActive = false;
		}
	}
	public void SetAllVerticalFalse()
	{
		foreach(MainMenuItem _item in verticalItems)
		{
			_item.isActive = false;
		}
	}

	/// <summary>
	/// Uses the menu's itemSize, not per-item sizes, and needs at least one item. Example: 3 items,
	/// itemSize.x 100, spacing 10, toggle width 100 and the last item at zero offset give (440, 0).
	/// </summary>
	public Vector2 GetHorizontalMax()
	{
		float menuWidth = menuRect.width;
		int length = horizontalItems.Length;
		return horizontalItems[length-1].GetCurrentOffset() + new Vector2(itemSize.x + spacing, 0 ) * length + new Vector2(menuWidth + spacing, 0);
	}

	/// <summary>
	/// Same sum as GetHorizontalMax along y, using itemSize.y and the toggle height.
	/// </summary>
	public Vector2 GetVerticalMax()
	{
		float menuHeight = menuRect.height;
		int length = verticalItems.Length;
		return verticalItems[length-1].GetCurrentOffset() + new Vector2(0,itemSize.y + spacing ) * length + new Vector2(0, menuHeight + spacing);
	}

	/// <summary>
	/// With fade, items start their fade-ins and the menu slide restarts from time 0; without it,
	/// items snap open and no slide runs.
	/// </summary>
	public void OpenMenu(bool fade)
	{
		state = true;

		if (fade)
		{
			foreach(MainMenuItem _item in horizontalItems)
			{
				_item.FadeIn();
			}
			foreach(MainMenuItem _item in verticalItems)
			{
				_item.FadeIn();
			}
			doTransition = true;
			currentTime = 0;
		}
		else
		{
			foreach(MainMenuItem _item in horizontalItems)
			{
				_item.OpenImmediate();
			}
			foreach(MainMenuItem _item in verticalItems)
			{
				_item.OpenImmediate();
			}
		}
		
		onOpenMenuMessage.Send();
	}
	
	/// <summary>
	/// Mirrors OpenMenu: faded closes start fade-outs and the reverse slide, otherwise items drop
	/// straight to zero alpha.
	/// </summary>
	public void CloseMenu(bool fade)
	{
		state = false;
		if (fade)
		{
			foreach(MainMenuItem _item in horizontalItems)
			{
				_item.FadeOut();
			}
			foreach(MainMenuItem _item in verticalItems)
			{
				_item.FadeOut();
			}
			doTransition = true;
			currentTime = 0;
		}
		else
		{
			foreach(MainMenuItem _item in horizontalItems)
			{
				_item.CloseImmediate();
			}
			foreach(MainMenuItem _item in verticalItems)
			{
				_item.CloseImmediate();
			}
		}
		
		onCloseMenuMessage.Send();
	}
	
	public bool IsOpened()
	{
		return state;
	}
	
	/// <summary>
	/// The menu must have a guiSkin for the new style to be found.
	/// </summary>
	public void SetSpecificStyle(MainMenuItem item, string newStyle)	// change GUIStyle for specific Item
	{
		item.ChangeStyle(newStyle);
	}

	public void ResetDefaultStyle(MainMenuItem item) // reset GUIStyle for specific Item
	{
		item.ResetStyle();
	}

	// returns the last clicked item
	public MainMenuItem lastClickedItem
	{
		get { return lastItem; }
	}
}
