using UnityEngine;

[RequireComponent( typeof( Camera ) )]
[ExecuteInEditMode]
public class TelletiaCameraViewport : MonoBehaviour 
{
	public TelletiaUiRect area;
	public TelletiaUiManager uiManager;
	
	private Vector2 currentScreenSize = Vector2.zero;
	
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( ( currentScreenSize.x != Screen.width ) || ( currentScreenSize.y != Screen.height ) )
		{
			Rect viewportRect = area.uiRect;
			
			if( uiManager != null )
				viewportRect = uiManager.mapToNativeCoord( area ).uiRect;
			
			// pixel rects start at the bottom of the screen
			viewportRect.y = Screen.height - viewportRect.y - viewportRect.height;
			camera.pixelRect = viewportRect;
			
			currentScreenSize = new Vector2( Screen.width, Screen.height );
		}
	}
}
