/*
 * Draws a full-screen background, an image fitted into an area, and invisible click buttons, all
 * at the depth set by guiDepth. FadeIn and FadeOut start the fadeFX effect and set isFading. Each
 * OnGUI call then advances the fade, and Update turns the component off once a fade-out reports it
 * is done.
 */
using UnityEngine;

[AddComponentMenu("Telletia/GUI/Gui Texture")]
[ExecuteInEditMode()]
public class TelletiaGuiTexture : MonoBehaviour
{
	public int 		guiDepth;
	
	public bool 	useBackground;
	public Texture 	background;
	public Color 	backgroundColor = Color.black;
	
	private Texture2D	backgroundTex;
	
	public ScaleMode		scaleMode = ScaleMode.ScaleToFit;
	public Texture2D		image;
	public TelletiaUiRect	area;
	
	public bool		interceptMouseEvent = true;
	
	public TelletiaGuiColorFx	fadeFX;
	
	private bool	isFading;
	private bool	disableAfterFading;
	private bool	fadingDone = false;
	
	public TelletiaUiManager uiManager;
	
	public bool	sendMessageOnClick;
	public SendMessageObject	message;
	
	// Use this for initialization
	void Start () {
		// A 1x1 texture stretched over the screen gives a solid backgroundColor; the colour is
		// read only here, so later changes to it are not shown.
		backgroundTex = new Texture2D(1,1, TextureFormat.ARGB32, false);
		backgroundTex.SetPixel(0,0,backgroundColor);
		backgroundTex.Apply();
	}
	
	void OnGUI () {
		GUI.depth = guiDepth;
		if (isFading) {
			// OnGUI can run several times a frame, so Update reads this result instead of acting
			// on it here.
			fadingDone = fadeFX.processFade();
		}

		if (useBackground) {
			Rect screenRect = new Rect(0,0,Screen.width, Screen.height);
			GUI.DrawTexture( screenRect, backgroundTex, ScaleMode.StretchToFill);
			
			if (background != null) {
				GUI.DrawTexture( screenRect, background, scaleMode);
			}
		}

		if (uiManager!=null) {
			// The UI matrix applies only to the area rectangles below; it is reset before the
			// full-screen button so that button covers raw screen pixels.
			uiManager.setUiMatrix();
		}
		if (image!=null) {
			
			Rect areaRect = area.uiRect;
			
			Rect imageRect = TelletiaUiRect.getFitRect(image, areaRect);
			
			GUI.DrawTexture(imageRect, image, ScaleMode.ScaleToFit);
			
			// Test du lancement du message
			if (sendMessageOnClick && GUI.Button( imageRect , string.Empty, GUIStyle.none)) {
				Debug.Log("Send Message");			
				message.Send();
			}
		}
		else {
			if (sendMessageOnClick && GUI.Button( area.uiRect , string.Empty, GUIStyle.none)) {
				Debug.Log("Send Message");			
				message.Send();
			}
		}
		GUI.matrix = Matrix4x4.identity;
		if (interceptMouseEvent) {
			// This invisible full-screen button consumes clicks anywhere, so GUI drawn beneath
			// this one does not receive them.
			GUI.Button( new Rect(0f, 0f, Screen.width, Screen.height) , string.Empty, GUIStyle.none);
				
		}
	}
	
	public void Show()
	{
		enabled = true;
	}
	
	public void Hide()
	{
		enabled = false;
	}
	
	public void FadeIn()
	{
		enabled = true;
		disableAfterFading = false;
		fadeFX.FadeToStart();
		isFading = true;
		fadingDone = false;
	}
	
	public void FadeOut()
	{
		fadeFX.FadeToEnd();
		isFading = true;
		disableAfterFading = true;
		fadingDone = false;
	}
	
	void Update()
	{
		if (isFading && fadingDone) {
			isFading = false;
			if (disableAfterFading) {
				enabled = false;
			}
		}
	}
}
