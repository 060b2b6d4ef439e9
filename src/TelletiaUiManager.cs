using UnityEngine;

[AddComponentMenu("Telletia/GUI/Scaled UI Manager")]
public class TelletiaUiManager : MonoBehaviour
{
	/// <summary>
	/// Outside the two landscape orientations AutoSwitchSize swaps width and height, UseCustomSize
	/// uses screenCustomSize2, and DoNothing always uses screenCustomSize.
	/// </summary>
	public enum TelletiaAutorotationSupport {
		DoNothing,
		AutoSwitchSize,   // In portrait switch W/H
		UseCustomSize
	}
	
	public bool 	useScaledUI;
	public TextAnchor	uiAnchor;
	[InspectorTooltip("Defaut screen size for \"Do Nothing\" and  the Landscape Mode in Auto and Custom")]
	public Vector2 	screenCustomSize;
	[InspectorTooltip("Screen size in Portrait for \"UseCustomSize\" mode")]
	[ShowInInspectorIfEnum("autorotationSupport", TelletiaUiManager.TelletiaAutorotationSupport.UseCustomSize)]
	public Vector2 	screenCustomSize2;
	
	public bool		keepAspectRatio = true;
	
	[InspectorTooltip("Auto Rotation Mode for this Object (in Auto, the resolution is in landscape mode")]
	public TelletiaAutorotationSupport	autorotationSupport = TelletiaAutorotationSupport.AutoSwitchSize;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void setUiMatrix()
	{
		if (useScaledUI)
			setUiMatrix(MyScreenCustomSize, keepAspectRatio, uiAnchor);
	}
	
	void setUiMatrix(Vector2 customSize, bool aspectRatio, TextAnchor anchor)
	{
		
		// Pixels per reference unit. Example: 1920x1080 screen, 1280x720 reference gives 1.5 on
		// both axes; a 2048x1536 screen gives 1.6 and 2.133, kept at 1.6 with aspect ratio.
		Vector2 scale = new Vector2(Screen.width / customSize.x, Screen.height/customSize.y);
		
		if (aspectRatio) {
			// On conserve le ratio (on prend donc le plus petit des deux ratio,
			// celui ci s'appliquera au côté le plus grand
			// ainsi l'image et les composants UI rentreront obligatoirement
			// ils seront peut-être moins grand que ce qui est souhaité...
			// mais ils rentreront !
			
			float minScale = Mathf.Min(scale.x, scale.y);
			
			scale = new Vector2(minScale,minScale);
		}
		
		// This multiplies into the current GUI.matrix rather than replacing it.
		GUIUtility.ScaleAroundPivot( scale, getPivotPoint(anchor));
	}
	
	Vector2 getPivotPoint(TextAnchor anchor)
	{
		// Scaling around the screen's anchor point keeps the anchored edge in place; LowerRight
		// pivots at (Screen.width, Screen.height).
		return TelletiaUiRect.getAnchor(anchor, new Vector2(Screen.width,Screen.height));
	}
	
	////////////
	// Propriété

	public Vector2 ScaledScreenSize
	{
		get {
			Vector2 scale = new Vector2(Screen.width / MyScreenCustomSize.x, Screen.height/MyScreenCustomSize.y);
			
			if (keepAspectRatio) {
				// On conserve le ratio (on prend donc le plus petit des deux ratio,
				// celui ci s'appliquera au côté le plus grand
				// ainsi l'image et les composants UI rentreront obligatoirement
				// ils seront peut-être moins grand que ce qui est souhaité...
				// mais ils rentreront !
				
				float minScale = Mathf.Min(scale.x, scale.y);
				
				scale = new Vector2(minScale,minScale);
			}
			// Screen size in reference units; with aspect kept the looser axis grows. Example:
			// 2048x1536 at scale 1.6 gives 1280x960.
			return new Vector2(Screen.width/scale.x, Screen.height/scale.y);
		}
	}
	
	public Vector2 mapToNativeCoord(Vector2 _point)
	{
		Vector2 scale = new Vector2(Screen.width / MyScreenCustomSize.x, Screen.height/MyScreenCustomSize.y);
		
		if (keepAspectRatio) {
			// On conserve le ratio (on prend donc le plus petit des deux ratio,
			// celui ci s'appliquera au côté le plus grand
			// ainsi l'image et les composants UI rentreront obligatoirement
			// ils seront peut-être moins grand que ce qui est souhaité...
			// mais ils rentreront !
			
			float minScale = Mathf.Min(scale.x, scale.y);
			
			scale = new Vector2(minScale,minScale);
		}
		
		Vector2 _AnchorPosition = getPivotPoint(uiAnchor);
		
		// Same transform as setUiMatrix: move the pivot to the origin, scale, move back, turning
		// reference coordinates into pixels.
		Matrix4x4 translateMatrix = Matrix4x4.TRS(_AnchorPosition, Quaternion.identity, scale)
			* Matrix4x4.TRS(-_AnchorPosition,Quaternion.identity, Vector3.one );
		
		return  translateMatrix.MultiplyPoint3x4(_point);
		
	}
	
	public Rect mapToNativeCoord(Rect _rect)
	{
		// Mapping only two corners holds because the scale is positive, keeping min below max.
		Vector2 _RectPointMinMapped = mapToNativeCoord(new Vector2(_rect.xMin, _rect.yMin));
		Vector2 _RectPointMaxMapped = mapToNativeCoord(new Vector2(_rect.xMax, _rect.yMax));

		return Rect.MinMaxRect(_RectPointMinMapped.x, _RectPointMinMapped.y, _RectPointMaxMapped.x, _RectPointMaxMapped.y);
	}
	
	public TelletiaUiRect mapToNativeCoord(TelletiaUiRect _rect)
	{
		return
			new TelletiaUiRect() {
			anchorOffset = mapToNativeSize(_rect.anchorOffset),
			autoAlign = _rect.autoAlign,
			size = mapToNativeSize(_rect.size),
			uiAnchor = _rect.uiAnchor
		};
	}
	
	public Vector2 mapToNativeSize(Vector2 _point)
	{
		Vector2 scale = new Vector2(Screen.width / MyScreenCustomSize.x, Screen.height/MyScreenCustomSize.y);
		
		if (keepAspectRatio) {
			// On conserve le ratio (on prend donc le plus petit des deux ratio,
			// celui ci s'appliquera au côté le plus grand
			// ainsi l'image et les composants UI rentreront obligatoirement
			// ils seront peut-être moins grand que ce qui est souhaité...
			// mais ils rentreront !
			
			float minScale = Mathf.Min(scale.x, scale.y);
			
			scale = new Vector2(minScale,minScale);
		}
		
		return Vector2.Scale( _point,  scale);
		
	}
	
	public Vector2 ScaleFactor
	{
		get {
			Vector2 scale = new Vector2(Screen.width / MyScreenCustomSize.x, Screen.height/MyScreenCustomSize.y);
			
			if (keepAspectRatio) {
				float minScale = Mathf.Min(scale.x, scale.y);
				
				scale = new Vector2(minScale,minScale);
			}
			return scale;
		}
	}
	
	public Vector2 MyScreenCustomSize
	{
		get {
			
			if (autorotationSupport == TelletiaAutorotationSupport.DoNothing) 
				return screenCustomSize;
			
			if (autorotationSupport == TelletiaAutorotationSupport.AutoSwitchSize)
			{
				// Every orientation other than the two landscapes, including unknown, counts as
				// portrait.
				if (Screen.orientation == ScreenOrientation.LandscapeLeft ||  Screen.orientation == ScreenOrientation.LandscapeRight)
					return screenCustomSize;
				
				return new Vector2(screenCustomSize.y, screenCustomSize.x);
			}
			
			if (autorotationSupport == TelletiaAutorotationSupport.UseCustomSize)
			{
				if (Screen.orientation == ScreenOrientation.LandscapeLeft ||  Screen.orientation == ScreenOrientation.LandscapeRight)
					return screenCustomSize;
				
				return screenCustomSize2;
			}
			
			return screenCustomSize;
		}
	}
	
}
