/*
 * Shows a block of text inside an anchored area, either in scaled UI units or re-laid out at
 * native pixel size, and switches to a scroll view when the text is taller than the area. OnEnable
 * loads the TextAsset into stringText and resets the fade. OnGUI draws the backgrounds, applies
 * fade or blink tint, then draws the text and the optional click buttons. Update finishes fades
 * and turns a single-finger drag inside the area into scrolling.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Telletia/GUI/Gui Text")]
public class TelletiaGuiText : MonoBehaviour
{
	public int 		guiDepth;
	
	public GUISkin	skin;
	public string	useStyle = "Box";
	
	public bool 	useBackground;
	public Texture 	background;
	public Color 	backgroundColor = Color.black;
	
	private Texture2D	backgroundTex;
	
	public bool			useTextBackground;
	public Texture 		textBackground;
	public Color 		textBackgroundColor = Color.black;
	
	private Texture2D	textBackgroundTex;
	
	public ScaleMode		imageScaleMode = ScaleMode.ScaleToFit;
	public ScaleMode		textImageScaleMode = ScaleMode.ScaleToFit;
	
	[HideInInspector]
	public string	stringText = string.Empty;
	
	public TextAsset	Text;
	
	public Limit		fontSizeRange = new Limit(1,100);

	public TelletiaUiRect	area;
	
	public bool autoFitWidth;
	public bool autoFitHeight;
	
	public bool useNativeResolutionTextRendering;
	public bool useFixFontSize;
	public bool useInchUnit;
	
	private float pointFontToInch = 1f/72f;
	
	
	public bool interceptMouseEvent = true;
	
	public RectOffset		scrollbarMargin;
	
	public bool isBlinking;
	private bool isBlinkingPreviousValue;
	
	public TelletiaGuiColorFx	fadeFX;
	
	private bool isFading;
	private bool disableAfterFading;
	
	public TelletiaUiManager uiManager;
	
	public bool	sendMessageOnClick;
	public SendMessageObject	message;
	
	private Vector2 scrollPosition = new Vector2();
	
	private bool	usedScroll = false;
	
	List<Touch> previousTouches;
	
	
	private bool	fadingDone = false;
	
	// Use this for initialization
	void Start () {
		backgroundTex = new Texture2D(1,1, TextureFormat.ARGB32, false);
		backgroundTex.SetPixel(0,0,backgroundColor);
		backgroundTex.Apply();
		
		textBackgroundTex = new Texture2D(1,1, TextureFormat.ARGB32, false);
		textBackgroundTex.SetPixel(0,0,textBackgroundColor);
		textBackgroundTex.Apply();
		
		previousTouches = new List<Touch>();
	}
	
	void OnEnable()
	{
		LoadTextAsset();
		isBlinkingPreviousValue = isBlinking;
		fadeFX.FadeToStart();
	}

	public void LoadTextAsset()
	{
		stringText = string.Empty;
		if (Text != null)
			stringText = Text.text;
	}
	
	void OnGUI () {
		GUI.depth = guiDepth;
		if (skin!=null) {
			GUI.skin = skin;
		}
		if (isFading) {
			fadingDone = fadeFX.processFade();
		}
		
		if (useBackground) {
			Rect screenRect = new Rect(0,0,Screen.width, Screen.height);
			GUI.DrawTexture( screenRect, backgroundTex, ScaleMode.StretchToFill);
			
			if (background != null) {
				GUI.DrawTexture(screenRect, background, imageScaleMode);
			}
		}
		
		// Dans le repère unité
		if (uiManager!=null) {
			uiManager.setUiMatrix();
		}
		if (autoFitWidth && uiManager!=null)
			area.size.x = uiManager.ScaledScreenSize.x;
		if (autoFitHeight && uiManager!=null)
			area.size.y = uiManager.ScaledScreenSize.y;

		// Blinking keeps running after isBlinking is cleared until processBlink reports a
		// completed cycle, so the text stops on the start color instead of mid-blink.
		if (isBlinking || isBlinkingPreviousValue)
		{
			if (fadeFX.processBlink() && !isBlinking) {
				isBlinkingPreviousValue = false;
			}
			if (isBlinking) {
				isBlinkingPreviousValue = true;
			}
		}
		
		// areaRect is in the units set by setUiMatrix; the click button further down reuses it
		// under that same matrix.
		Rect areaRect = this.area.uiRect;
		

		if(useTextBackground) {
			GUI.DrawTexture (  areaRect , textBackgroundTex, ScaleMode.StretchToFill);
			
			if (textBackground != null) {
				GUI.DrawTexture (  areaRect , textBackground, textImageScaleMode);
			}
		}

		
		// A copy, so the fontSize changes below never alter the shared skin style.
		GUIStyle toUseStyle = new GUIStyle( GUI.skin.FindStyle(useStyle) );
		
		
		if (useNativeResolutionTextRendering && uiManager!=null) {
			// The area is mapped to screen pixels and the matrix is reset to identity, so the text
			// is laid out unscaled at that size.
			Rect nativeAreaRect = uiManager.mapToNativeCoord(area).uiRect;
			
			Matrix4x4 oldMatrix = GUI.matrix;
			GUI.matrix = Matrix4x4.identity;
			// fontSize 0 means the style's default and is left alone. Otherwise it is multiplied
			// by the vertical scale: 20pt at ScaleFactor.y 1.5 gives 30 before fontSizeRange is
			// applied. With useInchUnit the value is about 0.417 inch (20×1.5/72) when
			// fontSizeRange is applied, so the range is read in inches, then converted back to
			// points.
			if (!useFixFontSize && toUseStyle.fontSize != 0) {
				if (useInchUnit) {
					toUseStyle.fontSize =  Mathf.FloorToInt(fontSizeRange.Clamp(uiManager.ScaleFactor.y*toUseStyle.fontSize*pointFontToInch) / pointFontToInch);
				} else {
					toUseStyle.fontSize =  Mathf.FloorToInt(fontSizeRange.Clamp(uiManager.ScaleFactor.y*toUseStyle.fontSize));
				}
			}
			
			float theight = toUseStyle.CalcHeight(new GUIContent(stringText), nativeAreaRect.width);
			
			if (theight > nativeAreaRect.height) {
				// Utilisation du ScrollView
				
				Rect boxRect = scrollbarMargin.Remove(new Rect(0,0,nativeAreaRect.width, theight));
				
				theight = toUseStyle.CalcHeight(new GUIContent(stringText), boxRect.width);
				
				boxRect.height = theight;
				
				usedScroll = true;
				scrollPosition = GUI.BeginScrollView(nativeAreaRect, scrollPosition, boxRect );
				GUI.Label(boxRect, stringText, toUseStyle);
				GUI.EndScrollView();
				
			}
			else
			{
				usedScroll = false;
				GUI.Label(nativeAreaRect, stringText, toUseStyle);
			}
			
			GUI.matrix = oldMatrix;
			
		} else {
			float theight = toUseStyle.CalcHeight(new GUIContent(stringText), areaRect.width);
			
			
			if (theight > areaRect.height) {
				// Utilisation du ScrollView
				
				
				Rect boxRect = scrollbarMargin.Remove(new Rect(0,0,areaRect.width, theight));
				
				theight = toUseStyle.CalcHeight(new GUIContent(stringText), boxRect.width);
				
				boxRect.height = theight;
				
				usedScroll = true;
				scrollPosition = GUI.BeginScrollView(areaRect, scrollPosition, boxRect );
				GUI.Label(boxRect, stringText, toUseStyle);
				GUI.EndScrollView();
			}
			else
			{
				usedScroll = false;
				GUI.Label(areaRect, stringText, toUseStyle);
			}
		}
		
		
		// Test du lancement du message
		if (sendMessageOnClick && GUI.Button( areaRect , string.Empty, GUIStyle.none)) {
			Debug.Log("Send Message");			
			message.Send();
		}
		
		// Identity matrix, so the catcher covers the real screen whatever scale setUiMatrix
		// applied.
		GUI.matrix = Matrix4x4.identity;
		if (interceptMouseEvent) {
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
		
		//Emulation scrollwheel
		if (Input.touchCount == 1) {
			Vector2 touchPosition = Input.GetTouch(0).position;
			// Touch y counts from the bottom and GUI y from the top, hence the flip before testing
			// the area.
			touchPosition.y =  Screen.height - Input.GetTouch(0).position.y;
			
			Vector2 estimatedDeltaPosition = EstimatedTouchDeltaPosition (Input.GetTouch(0));

			Rect areaRect;
			if (uiManager!=null) {
				// Touches are in screen pixels, so the area is mapped to native coordinates when a
				// uiManager scales the UI.
				areaRect = uiManager.mapToNativeCoord(area).uiRect;
			}
			else {
				areaRect = area.uiRect;
			}
			
			if (areaRect.Contains(touchPosition)) {
				// A finger moving up raises touch y, so scrollPosition.y grows and later text
				// comes into view.
				scrollPosition += estimatedDeltaPosition;
			}
		}
		
		// The snapshot is taken after the delta is computed, so the next frame compares against
		// this frame's touches.
		UpdatePreviousTouch ();
		
	}
	
	Vector2 EstimatedTouchDeltaPosition (Touch touchInput) {
		// Matches by fingerId; a finger that is new this frame has no earlier touch and yields
		// zero movement.
		int i = previousTouches.FindIndex( obj => obj.fingerId == touchInput.fingerId);
		
		if (i != -1) {
			return touchInput.position - previousTouches[i].position;
		}
		else {
			return Vector2.zero;
		}
		
	}
	
	void UpdatePreviousTouch() {
		if (Input.touchCount > 0) {
			previousTouches = new List<Touch>(Input.touches);
		}
		else {
			previousTouches.Clear();
		}
	}
}
