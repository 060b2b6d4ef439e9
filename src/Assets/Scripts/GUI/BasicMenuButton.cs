/*
 * Draws a scrollable row or column of Unity IMGUI buttons from an array of items and sends each
 * item's messages when it is clicked. Every item has a state of On, Off or Inactive, which picks
 * its content and style; Inactive items are not drawn. A grouped item behaves like a radio button:
 * clicking it turns the other live members of its group Off and itself On. Other scripts can
 * change states by name through the public setters, or search every loaded menu at once with the
 * static lookup.
 */
using UnityEngine;

[System.Serializable]
public class buttonItem {
    public enum buttonItemState { Inactive = -1, On, Off };
		
    public string name;
    public GUIContent content;
    public GUIContent contentOff;
    public SendMessageObject onMessage;
    public SendMessageObject offMessage;
    
    public bool isBlinking;
    public float remainingBlinkTime;
    public bool repeatButton;
    
    /// <summary>
    /// Zero means no group, and zero is skipped by the group logic.
    /// </summary>
    public int group;
    public bool toggle;
    
    public buttonItemState state;

    /// <summary>
    /// Blinking ends in the menu's draw loop once this time has run out.
    /// </summary>
    public void blink(float t) {
        isBlinking = true;
        remainingBlinkTime = t;
    }
}

public class BasicMenuButton : MonoBehaviour {
	
	public GUISkin skin;
	public int guiDepth;
	
	/// <summary>
	/// Drawn in array order, and name lookups return the first item with a matching name.
	/// </summary>
	public buttonItem[] items;
	
	public TelletiaUiRect area;
	
	public Vector2 buttonSize = new Vector2 (200, 50);
	
	Vector2 scrollPosition;
	
	public float spacing = 10f;
	
	public bool isHorizontal = true;
	
	public string useStyle = "Button";
	public string useStyleOff = "Button";
	
	public TelletiaGuiColorFx buttonFx;
	
	public TelletiaUiManager uiManager;
	
	void Start() {
	}
	
	/// <summary>
	/// Hiding the menu also stops every blink, so a blink never carries over to the next time it is
	/// shown.
	/// </summary>
	void OnDisable() {
		foreach( buttonItem bi in items )
		{
			bi.isBlinking = false;
		}
	}
	
	void OnGUI () {
		if( skin != null)
			GUI.skin = skin;
		
		if( uiManager != null )
			uiManager.setUiMatrix();
				
		GUI.depth = guiDepth;
		
		// Each Begin call here is closed by its matching End call below, in reverse order.
		GUILayout.BeginArea( area.uiRect );
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		
		if( isHorizontal )
			GUILayout.BeginHorizontal();
		else
			GUILayout.BeginVertical();
		
		// The color is put back before each item, so every button starts from the same color.
		Color guiColor = GUI.color;
		foreach ( buttonItem buttonItem in items ) {
			GUI.color = guiColor;
            if (buttonItem.state == buttonItem.buttonItemState.Inactive) continue;
            if (buttonItem.isBlinking) {
                // The timer counts down only while the menu is drawn, and blinking stops only when
                // processBlink returns true after the time has run out.
                buttonItem.remainingBlinkTime -= Time.deltaTime;
                if (buttonFx.processBlink() && buttonItem.remainingBlinkTime < 0) {
                    buttonItem.isBlinking = false;
                }
            }
			
        	GUIContent bt;
			// The content and the style name both follow the same test, so Off and Inactive share
			// contentOff and useStyleOff, but Inactive items never reach this point.
			if ( buttonItem.state == buttonItem.buttonItemState.On )
				bt = buttonItem.content;
			else
				bt = buttonItem.contentOff;

			if( buttonItem.repeatButton )
			{
				// A repeat button returns true on every frame it is held, so the messages below
				// are sent again on each of those frames.
				if ( GUILayout.RepeatButton(bt, GUI.skin.FindStyle( (buttonItem.state == buttonItem.buttonItemState.On) ? useStyle : useStyleOff ) , GUILayout.Width( buttonSize.x ), GUILayout.Height( buttonSize.y) ) ) {
                    if (buttonItem.toggle) {
                        ToggleButton(buttonItem);
                    } else {
						if( buttonItem.group != 0 )
						{
							buttonItem.onMessage.Send();
							SetButtonsStateAccordingToGroups(buttonItem);
						}
						else
						{
							// An ungrouped, non-toggle item sends the message for its current
							// state and keeps that state.
							if( buttonItem.state == buttonItem.buttonItemState.On )
								buttonItem.onMessage.Send();
							else
								buttonItem.offMessage.Send();
						}
					}
				}	
			}
			else
			{
				if ( GUILayout.Button(bt, GUI.skin.FindStyle( (buttonItem.state == buttonItem.buttonItemState.On) ? useStyle : useStyleOff ) , GUILayout.Width( buttonSize.x ), GUILayout.Height( buttonSize.y) ) ) {
                    if (buttonItem.toggle) {
                        ToggleButton(buttonItem);
                    } else {
						if( buttonItem.group != 0 )
						{
							buttonItem.onMessage.Send();
							SetButtonsStateAccordingToGroups(buttonItem);
						}
						else
						{
							if( buttonItem.state == buttonItem.buttonItemState.On )
								buttonItem.onMessage.Send();
							else
								buttonItem.offMessage.Send();
						}
					}
				}
			}
			GUILayout.Space(spacing);
			
		}
		
		if( isHorizontal )
			GUILayout.EndHorizontal();
		else
			GUILayout.EndVertical();
		
		GUILayout.EndScrollView();
		
		GUILayout.EndArea();
		
	}
	
	void SetButtonsStateAccordingToGroups(buttonItem currentButton) {
        // If group is 0 then no work to do
        if (currentButton.group == 0) return;
        foreach (buttonItem buttonItem in items) {
            if (currentButton.group == buttonItem.group && buttonItem.state != buttonItem.buttonItemState.Inactive) {
                buttonItem.state = buttonItem.buttonItemState.Off;
            }
        }
        currentButton.state = buttonItem.buttonItemState.On;
    }

    /// <summary>
    /// Flips between On and Off and sends one message. An Inactive item stays unchanged and sends
    /// nothing.
    /// </summary>
    void ToggleButton(buttonItem button) {
        if (button.state == buttonItem.buttonItemState.On) {
            button.state = buttonItem.buttonItemState.Off;
            button.onMessage.Send();
        } else if (button.state == buttonItem.buttonItemState.Off) {
            button.state = buttonItem.buttonItemState.On;
            button.offMessage.Send();
        }
    }

    /// <summary>
    /// These by-name setters change only the state and send no message. Unknown names and Inactive
    /// items are ignored.
    /// </summary>
    public void SetButtonItemOn(string buttonName) {
        buttonItem button = GetButtonItem(buttonName);
        if (null != button && button.state != buttonItem.buttonItemState.Inactive) button.state = buttonItem.buttonItemState.On;
    }
    public void SetButtonItemOff(string buttonName) {
        buttonItem button = GetButtonItem(buttonName);
        if (null != button && button.state != buttonItem.buttonItemState.Inactive) button.state = buttonItem.buttonItemState.Off;
    }
    public void ToggleButtonItemState(string buttonName) {
        buttonItem button = GetButtonItem(buttonName);
        if (null != button && button.state != buttonItem.buttonItemState.Inactive) {
            if (button.state == buttonItem.buttonItemState.On) button.state = buttonItem.buttonItemState.Off;
            else button.state = buttonItem.buttonItemState.On;
        }
    }
    public buttonItem GetButtonItem(string buttonName) {
        foreach (buttonItem currentItem in items) {
            if (currentItem.name == buttonName) {
                Debug.Log("Find button " + buttonName + " in " + name);
                return currentItem;
            }
        }
        Debug.Log("Button " + buttonName + " not found ");
        return null;
    }

    /// <summary>
    /// Searches every loaded active menu and returns the first item with a matching name, or null.
    /// Menu order comes from FindObjectsOfType.
    /// </summary>
    public static buttonItem FindButtonItem(string buttonName) {
        BasicMenuButton[] menuButtons = FindObjectsOfType(typeof(BasicMenuButton)) as BasicMenuButton[];
        foreach (BasicMenuButton menuButton in menuButtons) {
            foreach (buttonItem currentItem in menuButton.items) {
                if (currentItem.name == buttonName) {
                    Debug.Log("Find button " + buttonName + " in " + menuButton.name);
                    return currentItem;
                }
            }
        }
        Debug.Log("Button " + buttonName + " not found ");
        return null;
    }
    
    /// <summary>
    /// Disabling the component stops OnGUI, so the menu vanishes, and it also runs OnDisable.
    /// </summary>
    public void Hide() {
        enabled = false;
    }
    
    public void Show() {
        enabled = true;
    }
}
