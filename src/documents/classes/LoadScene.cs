/*
 * Draws a full-screen loading overlay while a scene loads in the background. LoadSceneByName sets
 * isLoading and starts a coroutine that waits on the async load and clears the flag when it ends.
 * While the flag is set, Update recomputes the progress-bar rectangle and a ping-pong animation
 * value, and OnGUI draws a solid background, the loading texture and a bar segment that slides
 * back and forth.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Telletia/Loading/Load Scene")]
public class LoadScene : MonoBehaviour {

	public enum verticalAlignement{
		none,
		top,
		center,
		bottom
	}

	public enum horizontalAligment{
		none,
		left,
		center,
		right
	}

	public GUISkin skin;
	public int depth = 0;

	public Texture LoadTexture;
	private Texture2D backgroundTex;

	public bool useProgressbar = true;
	public Color backgroundColor = Color.black;
	public string progressbarBackgroundStyle = "progressbarBackground";
	public string progressbarForgroundStyle = "progressbarForground";
	public float barSize = 30f;
	public float animationTime = 1f;

	public verticalAlignement progressbarVerticalAnchor;
	public horizontalAligment progressbarHorizontalAnchor;
	public Vector2 progressbarAnchorOffset;
	public Vector2 progressbarGroupSize;
	private Rect progressbarRect = new Rect(0,0,0,0);
	/// <summary>
	/// Animation phase from 0 to 1, set in Update and read in OnGUI as the bar position.
	/// </summary>
	private float currentAlpha = 0f;

	public bool overrideMouseInput = true;

	public bool isLoading = false;
	private AsyncOperation async;
	public TelletiaUiManager uiManager;

	// Use this for initialization
	void Start () {
		initScreenProgressbar();
		// A 1x1 texture filled with backgroundColor and stretched to cover the whole screen as the
		// backdrop.
		backgroundTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		backgroundTex.SetPixel(0, 0, backgroundColor);
		backgroundTex.Apply();
	}

	void Update() {
		if(useProgressbar && isLoading) {
			// Recomputed every frame so the bar follows screen size changes.
			initScreenProgressbar();
			// PingPong makes a triangle wave with period 2 x animationTime, and SmoothStep eases
			// it. For example, with animationTime 1 and time 0.25, 0.25 becomes 0.15625.
			currentAlpha = Mathf.SmoothStep(0f, 1f, Mathf.PingPong((Time.time / animationTime), 1f));
		}
	}

	void OnGUI () {
		if(skin != null) {
			GUI.skin = skin;
		}
		
		GUI.depth = depth;

		if(isLoading) {

			Rect backgroundRect = new Rect(0,0,Screen.width,Screen.height);
			GUI.DrawTexture( backgroundRect, backgroundTex, ScaleMode.StretchToFill);

			GUI.DrawTexture( backgroundRect, LoadTexture, ScaleMode.ScaleToFit);

			if(useProgressbar) {

				// The UI matrix is set only after the full-screen textures are drawn, so only the
				// bar uses it.
				if(uiManager != null)uiManager.setUiMatrix();

				DrawProgressbarIndetermined(currentAlpha);
			}

			// Mouse events are marked as used while loading, so GUI code that handles them later
			// sees them as already taken.
			if(overrideMouseInput && Event.current.isMouse) {
				Event.current.Use();
			}
		}
	}

	private void DrawProgressbar( float alpha) {
		GUIStyle progressbarBackgroundStyled = GUI.skin.FindStyle(progressbarBackgroundStyle);
		GUIStyle progressbarForgroundStyled = GUI.skin.FindStyle(progressbarForgroundStyle);

		int BarX = (int)(progressbarRect.width*(1-alpha));

		GUI.Label( progressbarRect, string.Empty, progressbarBackgroundStyled);
		progressbarForgroundStyled.overflow.right = Mathf.Clamp( BarX, progressbarForgroundStyled.border.left+progressbarForgroundStyled.border.right - (int)(progressbarRect.width), 0);
		GUI.Label( progressbarRect, string.Empty, progressbarForgroundStyled);
	}

	private void DrawProgressbarIndetermined( float alpha) {
		GUIStyle progressbarBackgroundStyled = GUI.skin.FindStyle(progressbarBackgroundStyle);
		GUIStyle progressbarForgroundStyled = GUI.skin.FindStyle(progressbarForgroundStyle);

		// The segment moves across the free width. For example, with width 300, barSize 30 and
		// alpha 0.5, it starts 135 pixels in.
		int BarX = (int)( (progressbarRect.width - barSize)*alpha);

		GUI.Label( progressbarRect, string.Empty, progressbarBackgroundStyled );

		Rect barRect = new Rect(progressbarRect);
		barRect.width = barSize;
		barRect.x += BarX;
		GUI.Label( barRect, string.Empty, progressbarForgroundStyled );
	}


	/// <summary>
	/// An anchor of none leaves that coordinate at its last value. Screen.width and Screen.height
	/// are ints, so halving them drops the remainder. The right and bottom anchors place the bar at
	/// the screen edge plus the offset, so only a negative offset keeps it on screen.
	/// </summary>
	private void initScreenProgressbar(){
		progressbarRect.width = progressbarGroupSize.x;
		progressbarRect.height = progressbarGroupSize.y;

		if( progressbarHorizontalAnchor == horizontalAligment.left) {
			progressbarRect.x = progressbarAnchorOffset.x;
		}
		else if( progressbarHorizontalAnchor == horizontalAligment.center) {
			progressbarRect.x = (Screen.width/2)+progressbarAnchorOffset.x;
		}
		else if( progressbarHorizontalAnchor == horizontalAligment.right) {
			progressbarRect.x = Screen.width+progressbarAnchorOffset.x;
		}

		if( progressbarVerticalAnchor == verticalAlignement.bottom) {
			progressbarRect.y = Screen.height + progressbarAnchorOffset.y;
		}else if( progressbarVerticalAnchor == verticalAlignement.center){
			progressbarRect.y = Screen.height/2+progressbarAnchorOffset.y;
		}else if( progressbarVerticalAnchor == verticalAlignement.top){
			progressbarRect.y = progressbarAnchorOffset.y;
		}
	}

	public void LoadSceneByName( string name) {
		isLoading = true;
		Debug.Log("Start Loading :" + name );
		// Low priority slows background loading so frames keep rendering during the load.
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		StartCoroutine( load(name));
	}

	IEnumerator load(string name) {
		async = Application.LoadLevelAsync(name);
		// Resumes only when the async load has finished, and then the overlay turns off.
		yield return async;
		isLoading = false;
		Debug.Log("End Loading");
	}

}
