/*
 * Describes a screen-anchored rectangle (a size plus an offset from one of nine anchor points) and
 * resolves it to a GUI Rect. Static helpers scale a rect to fit or fill another and interpolate
 * between rects. uiRect chooses between putting the rect's top-left on the anchor or aligning the
 * rect's own matching point to it.
 */
using UnityEngine;

[System.Serializable]
public class TelletiaUiRect {
	public Vector2 size;
	public Vector2 anchorOffset;
	public TextAnchor uiAnchor;
	
	public bool autoAlign= true;
	
	
	public Rect uiRect
	{
		get {
			if (autoAlign) 
				return getRectAutoOffset();
			else
				return getRect();
		}
	}
	
	public Rect getRect()
	{
		Vector2 _DestPoint = getAnchor(uiAnchor, new Vector2(Screen.width,Screen.height));
		_DestPoint += anchorOffset;
		
		
		return new Rect(_DestPoint.x,_DestPoint.y,size.x,size.y);
	}
	
	public Rect getRectAutoOffset()
	{
		Vector2 _DestPoint = getAnchor(uiAnchor, new Vector2(Screen.width,Screen.height));
		
		// Screen 1920x1080, size 400x200, MiddleCenter, no offset: (960,540) minus (200,100) puts
		// the rect at (760,440), centered on screen.
		_DestPoint -= getAnchor(uiAnchor, size);
		
		_DestPoint += anchorOffset;
		
		
		return new Rect(_DestPoint.x,_DestPoint.y,size.x,size.y);
	}
	
	public static Vector2 getAnchor(TextAnchor _anchor, Vector2 _size)
	{
		Vector2 anchor = new Vector2(0f, 0f);
		
		if (_anchor == TextAnchor.LowerCenter || _anchor == TextAnchor.MiddleCenter || _anchor == TextAnchor.UpperCenter)
			anchor.x = 0.5f;
		else if (_anchor == TextAnchor.LowerRight || _anchor == TextAnchor.MiddleRight || _anchor == TextAnchor.UpperRight)
			anchor.x = 1.0f;
		
		// GUI y grows downward, so Upper keeps 0 and Lower takes the full height; LowerRight on
		// (800,600) returns (800,600), MiddleCenter returns (400,300).
		if (_anchor == TextAnchor.MiddleLeft || _anchor == TextAnchor.MiddleCenter ||  _anchor == TextAnchor.MiddleRight)
			anchor.y = 0.5f;
		else if (_anchor ==TextAnchor.LowerLeft || _anchor == TextAnchor.LowerCenter || _anchor ==TextAnchor.LowerRight )
			anchor.y= 1.0f;
		
		return Vector2.Scale(_size,anchor);
	}
	
	public static Rect getFillRect(Rect source, Rect destination) {
		Vector2 ratio = new Vector2( destination.width / source.width, destination.height / source.height);
		// The larger ratio makes the result cover the destination, overflowing one axis: source
		// 100x50 into 200x200 gives ratios (2,4) and a 400x200 rect centered on the destination.
		float maxratio = Mathf.Max(ratio.x, ratio.y);
		
		Rect result = new Rect(0f, 0f, source.width*maxratio, source.height*maxratio) {center = destination.center};
		
		return result;
		
	}
	
	public static Rect getFitRect(Rect source, Rect destination) {
		Vector2 ratio = new Vector2( destination.width / source.width, destination.height / source.height);
		// The smaller ratio keeps the whole source inside: the same example gives 200x100,
		// centered.
		float minratio = Mathf.Min(ratio.x, ratio.y);
		
		Rect result = new Rect(0f, 0f, source.width*minratio, source.height*minratio) {center = destination.center};
		
		return result;
		
	}
	
	public static Rect getFillRect(Vector2 source, Rect destination) {
		Vector2 ratio = new Vector2( destination.width / source.x, destination.height / source.y);
		float maxratio = Mathf.Max(ratio.x, ratio.y);
		
		Rect result = new Rect(0f, 0f, source.x*maxratio, source.y*maxratio) {center = destination.center};
		
		return result;
		
	}
	
	public static Rect getFitRect(Vector2 source, Rect destination) {
		Vector2 ratio = new Vector2( destination.width / source.x, destination.height / source.y);
		float minratio = Mathf.Min(ratio.x, ratio.y);
		
		Rect result = new Rect(0f, 0f, source.x*minratio, source.y*minratio) {center = destination.center};
		
		return result;
		
	}
	
	public static Rect getFillRect(Texture2D source, Rect destination) {
		// Uses the texture's pixel dimensions as the source size.
		return getFillRect( new Vector2(source.width, source.height), destination);
	}
	
	public static Rect getFitRect(Texture2D source, Rect destination) {
		return getFitRect( new Vector2(source.width, source.height), destination);
	}
	
	public static Rect Lerp(Rect fromRect, Rect toRect, float t)
	{
		
		// Mathf.Lerp clamps t to 0..1, so each component stays between the two rects.
		return new Rect(fromRect)
		{
			x 		= Mathf.Lerp(fromRect.x,toRect.x,t),
			y 		= Mathf.Lerp(fromRect.y,toRect.y,t),
			width 	= Mathf.Lerp(fromRect.width,toRect.width,t),
			height 	= Mathf.Lerp(fromRect.height,toRect.height,t)
		};
	}
	
	public static float InverseLerp(Rect fromRect, Rect toRect, Rect valueRect)
	{
		float a = Mathf.InverseLerp(fromRect.x,toRect.x,valueRect.x);
		float b = Mathf.InverseLerp(fromRect.y,toRect.y,valueRect.y);
		float c = Mathf.InverseLerp(fromRect.width,toRect.width,valueRect.width);
		float d = Mathf.InverseLerp(fromRect.height,toRect.height,valueRect.height);
		// Largest of the four per-component fractions; Mathf.InverseLerp clamps to 0..1 and
		// returns 0 for a component that is equal in both rects.
		return Mathf.Max(a,b,c,d);
	}
}
