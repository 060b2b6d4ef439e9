/*
 * Draws a full-screen map: an optional flat color, a background image, and clickable icons placed
 * in the image's own pixel coordinates, each sending its message when clicked. FadeIn and FadeOut
 * start a fade that OnGUI steps through GUI.color. OnGUI only records completion; Update then ends
 * the fade and, after a fade-out, switches this component and its controlButtons off. Show and
 * Hide toggle the same set at once.
 */
using UnityEngine;

[System.Serializable]
public class TelletiaGuiMapItem
{
	public string 	name;
	public Texture 	image;
	public Vector2	size = new Vector2(20,20);
	public Vector2	position = new Vector2(0,0);
	public SendMessageObject 	message;
}


[AddComponentMenu("Telletia/GUI/Gui Map")]
[ExecuteInEditMode()]
public class TelletiaGuiMap : MonoBehaviour
{
	public int 		guiDepth;
	
	public bool 	useBackground;
	public Texture 	background;
	public Color 	backgroundColor = Color.black;

	private Texture2D	backgroundTex;
	
	public ScaleMode		imageScaleMode = ScaleMode.ScaleToFit;
	public TelletiaGuiMapItem[]	items;
	
	public bool		interceptMouseEvent = true;
	
	public TelletiaGuiColorFx	fadeFX;
	
	private bool	isFading;
	private bool	disableAfterFading;
	private bool	fadingDone;
	
	public BasicMenuButton[] controlButtons;
	
	// Use this for initialization
	void Start () {
		// A 1x1 texture of backgroundColor, stretched over the screen; changes to backgroundColor
		// after Start are not picked up.
		backgroundTex = new Texture2D(1,1, TextureFormat.ARGB32, false);
		backgroundTex.SetPixel(0,0,backgroundColor);
		backgroundTex.Apply();
	}
	
	void OnGUI () {
		GUI.depth = guiDepth;
		if (isFading) {
			fadingDone = fadeFX.processFade();
		}

		Rect screenRect = new Rect(0,0,Screen.width, Screen.height);
		if (useBackground)
			GUI.DrawTexture( screenRect, backgroundTex, ScaleMode.StretchToFill);
		
		
		if (background != null) {
			GUI.DrawTexture( screenRect, background, imageScaleMode);
			// Scale that fits the whole image on screen: for 1920x1080 and a 1024x768 image, ratio
			// = min(1.875, 1.40625) = 1.40625, giving a centered 1440x1080 group.
			float ratio = Mathf.Min((float)Screen.width / background.width, (float)Screen.height/background.height);
			GUI.BeginGroup( new Rect(0, 0, background.width*ratio, background.height*ratio) { center = screenRect.center} );

			// Dessin et lancement des messages
			foreach(TelletiaGuiMapItem i in items) 
			{
				Rect iconRect = new Rect(0,0,i.size.x*ratio,i.size.y*ratio);
				// position marks the icon's center in image pixels; in the example above, an item
				// at (512,384) lands at (720,540) in the group, the screen center.
				iconRect.center = i.position*ratio;

				if (i.image) 
					GUI.DrawTexture( iconRect, i.image, ScaleMode.ScaleToFit );
				if (GUI.Button( iconRect , string.Empty, GUIStyle.none)) 
				{
					Debug.Log("Click item " + i.name);
					i.message.Send();
				}
			}
			
			GUI.EndGroup();
		}

		if (interceptMouseEvent) {
			// An invisible full-screen button drawn after the icons, catching clicks that no icon
			// took.
			GUI.Button( new Rect(0f, 0f, Screen.width, Screen.height) , string.Empty, GUIStyle.none);
				
		}
	}
	
	public void Show()
	{
		enabled = true;
		foreach(BasicMenuButton b in controlButtons)
		{
			b.enabled = true;
		}
	}
	
	public void Hide()
	{
		enabled = false;
		foreach(BasicMenuButton b in controlButtons)
		{
			b.enabled = false;
		}
	}
		
	public void FadeIn()
	{
		enabled = true;
		disableAfterFading = false;
		fadeFX.FadeToStart();
		isFading = true;
		fadingDone = false;
		foreach(BasicMenuButton b in controlButtons)
		{
			b.enabled = true;
		}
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
				foreach(BasicMenuButton b in controlButtons)
				{
					b.enabled = false;
				}
			}
		}
	}
}
