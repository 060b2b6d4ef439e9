using UnityEngine;

[AddComponentMenu("Telletia/GUI/Loading UI")]
public class LoadingGui : MonoBehaviour
{
	// loading Gui types:
	//
	// None = no bar 
	// UndeterminedSoftware = bar is oscillating back and forth, made with unity
	// UndeterminedNative = native activity indicator of ios/android instead of unity
	// Normal = normal bar
	public enum LoadingGuiType { None, UndeterminedSoftware, UndeterminedNative, Normal } ;
	public TextAnchor anchor = TextAnchor.UpperLeft;	// loading Gui anchor
	public GUISkin skin;
	public int depth;									// GUI order
	public Color backgroundColor = Color.black;			// color of "background black" texture
	private Texture2D backgroundTex;

	public Texture2D LoadTexture;						// texture for the loading object
	
	public TelletiaUiRect loadingInfoRect;				// rectangle for the label text
	public string loadingInfo = string.Empty;			// Name/Info of the loading data
	public string loadingInfoStyle = "label";			// use this GUI style for the label

	public bool displayPercent = true;					// should display the loading percentage
	public TelletiaUiRect displayPercentRect;			// rectangle for the percentage text
	public string displayPercentStyle = "label";		// use this GUI style for the label

	public LoadingGuiType loadingBarType = LoadingGuiType.Normal;
	public string progressbarBackgroundStyle = "progressbarBackground";
	public string progressbarForgroundStyle = "progressbarForground";
	public Vector2 progressbarAnchorOffset;		// position of the progressbar relative to the anchor
	public Vector2 progressbarGroupSize;			// size of the progressbar
	public float barSize = 30;				// size of the sliding bar when using "UndeterminedSoftware" for loadingBarType
	public float animationTime = 1;		// time the sliding bar uses to move from one corner to the other when using "UndeterminedSoftware" for loadingBarType
	public bool overrideMouseInput = true;
	
	private Rect progressbarRect;
	private float currentAlpha = 0;

	public TelletiaUiManager uiManager;

	void Start()
	{
		initScreenProgressbar();
		
		backgroundTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		backgroundTex.SetPixel(0, 0, backgroundColor);
		backgroundTex.Apply();
	}
	
	void OnEnable ()
	{
		if (loadingBarType == LoadingGuiType.UndeterminedNative)
		{
			Handheld.StartActivityIndicator();
		}
	}
	
	void OnDisable ()
	{
		Handheld.StopActivityIndicator();
	}
	
	void Update()
	{
		if (loadingBarType == LoadingGuiType.None
		    || loadingBarType == LoadingGuiType.UndeterminedNative)
		{
			return;
		}
		
		initScreenProgressbar();
		
		if (loadingBarType == LoadingGuiType.UndeterminedSoftware)
		{
			currentAlpha = Mathf.SmoothStep(0, 1, Mathf.PingPong( Time.time / animationTime, 1));
		}
	}
	
	public void ShowLoading()
	{
		enabled = true;
	}

	public void HideLoading()
	{
		enabled = false;
	}

	public float LoadingPercent
	{
		get { return currentAlpha; }
		set { currentAlpha = Mathf.Clamp01(value); }
	}
	
	void initScreenProgressbar()
	{
		progressbarRect.width = progressbarGroupSize.x;
		progressbarRect.height = progressbarGroupSize.y;
		
		//horizontal
		if (anchor == TextAnchor.UpperLeft ||
			anchor == TextAnchor.MiddleLeft ||
			anchor == TextAnchor.LowerLeft)
		{
			progressbarRect.x = progressbarAnchorOffset.x;
		}
		else if (anchor == TextAnchor.UpperCenter ||
				 anchor == TextAnchor.MiddleCenter ||
				 anchor == TextAnchor.LowerCenter)
		{
			progressbarRect.x = Screen.width / 2 + progressbarAnchorOffset.x;
		}
		else if (anchor == TextAnchor.UpperRight ||
				 anchor == TextAnchor.MiddleRight ||
				 anchor == TextAnchor.LowerRight)
		{
			progressbarRect.x = Screen.width + progressbarAnchorOffset.x;
		}
		
		//vertical
		if (anchor == TextAnchor.UpperLeft ||
			anchor == TextAnchor.UpperCenter ||
			anchor == TextAnchor.UpperRight)
		{
			progressbarRect.y = progressbarAnchorOffset.y;
		}
		else if (anchor == TextAnchor.MiddleLeft ||
			anchor == TextAnchor.MiddleCenter ||
			anchor == TextAnchor.MiddleRight)
		{
			progressbarRect.y = Screen.height / 2 + progressbarAnchorOffset.y;
		}
		else if (anchor == TextAnchor.LowerLeft ||
			anchor == TextAnchor.LowerCenter ||
			anchor == TextAnchor.LowerRight)
		{
			progressbarRect.y = Screen.height + progressbarAnchorOffset.y;
		}
	}
	
	void DrawProgressbar(float alpha)
	{
		GUIStyle backgroundStyle = GUI.skin.FindStyle(progressbarBackgroundStyle);
		GUIStyle foregroundStyle = GUI.skin.FindStyle(progressbarForgroundStyle);
		
		int currentGuiPixelOffset = (int)(progressbarRect.width*(alpha-1));
		
		GUI.Label(progressbarRect, string.Empty, backgroundStyle);
		
		foregroundStyle.overflow.right = Mathf.Clamp(currentGuiPixelOffset,
		                                             foregroundStyle.border.left + foregroundStyle.border.right - (int)progressbarRect.width,
		                                             0);
		GUI.Label(progressbarRect, string.Empty, foregroundStyle);
	}
	
	void DrawProgressbarUndetermined(float alpha)
	{
		GUIStyle backgroundStyle = GUI.skin.FindStyle(progressbarBackgroundStyle);
		GUIStyle foregroundStyle = GUI.skin.FindStyle(progressbarForgroundStyle);
		
		foregroundStyle.overflow.right = 0;
		
		int currentGuiPixelOffset = (int)((progressbarRect.width-barSize)*(alpha));
		
		GUI.Label(progressbarRect, string.Empty, backgroundStyle);
		
		Rect sliderRect = new Rect(progressbarRect);
		sliderRect.width = barSize;
		sliderRect.x += currentGuiPixelOffset;
		GUI.Label(sliderRect, string.Empty, foregroundStyle);
	}
	
	void OnGUI()
	{
		if (skin!=null) GUI.skin = skin;
		GUI.depth = depth;
		
		if (overrideMouseInput)
		{
			GUI.Button( new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUIStyle.none );
		}
		
		GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height), backgroundTex, ScaleMode.StretchToFill);
		GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height), LoadTexture, ScaleMode.ScaleToFit);
		
		if (loadingBarType != LoadingGuiType.None &&
		    loadingBarType != LoadingGuiType.UndeterminedNative)
		{
			if (uiManager!=null)
			{
				uiManager.setUiMatrix();
			}
			
			if (loadingBarType == LoadingGuiType.UndeterminedSoftware)
			{
				DrawProgressbarUndetermined(currentAlpha);
			}
			else
			{
				DrawProgressbar(currentAlpha);
			}
		}
		
		GUI.Label(loadingInfoRect.uiRect, loadingInfo, GUI.skin.FindStyle(loadingInfoStyle));
		
		if (displayPercent)
		{
			GUI.Label(displayPercentRect.uiRect, currentAlpha.ToString("P0"), GUI.skin.FindStyle(displayPercentStyle));
		}
		
		if (overrideMouseInput && Event.current.isMouse)
		{
			Event.current.Use();
		}
	}
}
