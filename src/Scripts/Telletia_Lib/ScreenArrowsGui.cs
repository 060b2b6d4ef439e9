/*
 * Draws a four-arrow pad of repeat buttons inside aera's rect. Each held button sends its message
 * list and sets a direction on the axis. Axis exposes that direction, optionally scaled up over
 * holding time, and setArrow or setAllArrows turn single arrows on or off. OnGUI rebuilds the axis
 * and the hold timer, so Axis reflects the latest GUI pass.
 */
using UnityEngine;

public class ScreenArrowsGui : MonoBehaviour {
    
    public enum ScreenArrows
    {
        up,
        down,
        left,
        right
    }
    
    public GUISkin skin;
    public int guiDepth;

    public string useStyleUpArrow = "Button";
    public string useStyleDownArrow = "Button";
    public string useStyleLeftArrow = "Button";
    public string useStyleRightArrow = "Button";

    public GUIContent contentUpArrow = new GUIContent();
    public GUIContent contentDownArrow = new GUIContent();
    public GUIContent contentLeftArrow = new GUIContent();
    public GUIContent contentRightArrow = new GUIContent();

    public SendMessageObject[] messagesUpArrow;
    public SendMessageObject[] messagesDownArrow;
    public SendMessageObject[] messagesLeftArrow;
    public SendMessageObject[] messagesRightArrow;

    public bool useProgressiveAxis = true;
    public float referenceTime = 10;
    public TelletiaUiRect aera;
    public TelletiaUiManager uiManager;

    private bool upArrowState = true;
    private bool downArrowState = true;
    private bool leftArrowState = true;
    private bool rightArrowState = true;

    private Vector2 axis = new Vector2 (0,0);
    private float elapsedTime;

    public void setArrow(ScreenArrows arrows, bool state)
    {
        switch (arrows)
        {
            case ScreenArrows.up: upArrowState = state; break;
            case ScreenArrows.down: downArrowState = state; break;
            case ScreenArrows.left: leftArrowState = state; break;
            case ScreenArrows.right: rightArrowState = state; break;
        }
    }

    public void setAllArrows(bool state)
    {
        upArrowState = state;
        downArrowState = state;
        leftArrowState = state;
        rightArrowState = state;
    }

    void OnGUI()
    {
        // Set GUI skin
        if (skin != null) GUI.skin = skin;
        
        // Set GUI depth
        GUI.depth = guiDepth;

        // Set UiMatrix 
        if(uiManager != null) uiManager.setUiMatrix();

        // Draw Arrows
        bool anyButtonPressed = false;
        axis = Vector2.zero;
        // The area is split into a 3x3 grid, and each arrow sits on an edge cell, placed in cell
        // units. For a 300x300 area the cells are 100x100, so up is centred at (150,50), down at
        // (150,250), left at (50,150) and right at (250,150).
        GUI.BeginGroup(aera.uiRect);
        Vector2 imageSize = aera.size / 3;
		Rect buttonRect = new Rect (0, 0, aera.size.x / 3, aera.size.y / 3);

        buttonRect.center = Vector2.Scale(imageSize, new Vector2(1.5f, 0.5f));
        // A disabled arrow is drawn greyed out and does not respond.
        GUI.enabled = upArrowState;       
		if (GUI.RepeatButton(
            buttonRect,
			contentUpArrow,
            GUI.skin.FindStyle(useStyleUpArrow)))
		{
            anyButtonPressed = true;
			// When up and down are both held, down runs later and leaves y at -1; likewise, right
			// wins over left. Each held button adds Time.deltaTime, so two held buttons grow the
			// timer twice as fast.
			axis.y = 1;
            elapsedTime += Time.deltaTime;

            foreach (SendMessageObject mes in messagesUpArrow)
                mes.Send();
		}

        buttonRect.center = Vector2.Scale(imageSize, new Vector2(1.5f, 2.5f));
        GUI.enabled = downArrowState;       
        if (GUI.RepeatButton(
            buttonRect,
            contentDownArrow,
            GUI.skin.FindStyle(useStyleDownArrow)))
        {
            anyButtonPressed = true;
            axis.y = -1;
            elapsedTime += Time.deltaTime;

            foreach (SendMessageObject mes in messagesDownArrow)
                mes.Send();
        }

        buttonRect.center = Vector2.Scale(imageSize, new Vector2(0.5f, 1.5f));
        GUI.enabled = leftArrowState;       
        if (GUI.RepeatButton(
            buttonRect,
            contentLeftArrow,
            GUI.skin.FindStyle(useStyleLeftArrow)))
        {
            anyButtonPressed = true;
            axis.x = -1;
            elapsedTime += Time.deltaTime;

            foreach (SendMessageObject mes in messagesLeftArrow)
                mes.Send();
        }

        buttonRect.center = Vector2.Scale(imageSize, new Vector2(2.5f, 1.5f));
        GUI.enabled = rightArrowState; 
        if (GUI.RepeatButton(
            buttonRect,
            contentRightArrow,
            GUI.skin.FindStyle(useStyleRightArrow)))
        {
            anyButtonPressed = true;
            axis.x = 1;
            elapsedTime += Time.deltaTime;

            foreach (SendMessageObject mes in messagesRightArrow)
                mes.Send();
        }
        GUI.EndGroup();

        // The timer resets only on a Repaint pass with no button held, so holding keeps
        // accumulating until release.
        if (Event.current.type == EventType.Repaint)
        {
            if(!anyButtonPressed)
                elapsedTime = 0;
        }
    }

	public Vector2 Axis {
		get { 
            // Scales the axis by the hold time as a fraction of referenceTime, clamped to 1. With
            // referenceTime 10, holding up for 5 s gives (0,0.5), and from 10 s on it gives (0,1).
            if (useProgressiveAxis) return axis * Mathf.Clamp01(elapsedTime / referenceTime);
			return axis;
			}
	}	
}
