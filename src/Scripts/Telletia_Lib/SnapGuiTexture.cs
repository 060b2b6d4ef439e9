/*
 * Resizes and places the GUITexture on the same object, once at Start, relative to
 * nativeResolution. The starting inset size and offset are scaled by the screen-to-native ratio,
 * then the inset is pinned to the chosen anchor.
 */
using UnityEngine;

[RequireComponent (typeof (GUITexture))]
[AddComponentMenu("Telletia/Interactions/Snap GUI Texture")]
public class SnapGuiTexture : MonoBehaviour {

	public TextAnchor textureAnchor = TextAnchor.MiddleCenter;
	public bool keepAspectRatio = true;
	public bool fixedSize = false;

	public Vector2 offset = Vector2.zero;
	public Vector2 nativeResolution = new Vector2 (1024, 768);
	
	private GUITexture gui;
	private Vector2 initialSize;
	private float imageRatio;
	
	void Start()
    {
		gui = GetComponent<GUITexture>();
		// The inspector size is taken as the size at nativeResolution.
		initialSize = new Vector2(gui.pixelInset.width, gui.pixelInset.height);
        if (keepAspectRatio)
			imageRatio = gui.pixelInset.width / gui.pixelInset.height;
		Snap ();
    }
    void OnGUI()
    {
	}

	void Snap()
    {
		// A 2048x1536 screen against 1024x768 gives both scales 2, so a 100x50 inset becomes
		// 200x100 and offset (10,10) becomes (20,20). With fixedSize, both stay unscaled.
		float scaleX = Screen.width / nativeResolution.x;
		float scaleY = Screen.height / nativeResolution.y;

		var inset = guiTexture.pixelInset;
		var newOffset = offset;

		if (!fixedSize) 
		{		
			inset.width = initialSize.x * scaleX;
			inset.height = initialSize.y * scaleY;

			newOffset.x = offset.x * scaleX;
			newOffset.y = offset.y * scaleY;
		}

        // Width follows height, so the vertical scale decides the size when the two scales differ.
        if (keepAspectRatio)
			inset.width = inset.height * imageRatio;


		// y counts upward, so upper anchors use Screen.height minus the height. For example,
		// MiddleCenter with width 200 on a 1024-wide screen gives x = 412.
		switch (textureAnchor)
		{
			case TextAnchor.UpperLeft:
				inset.x = 0;
				inset.y = Screen.height - inset.height;
				break;
			case TextAnchor.UpperCenter:
				inset.x = 0.5f * (Screen.width - inset.width);
				inset.y = Screen.height - inset.height;
				break;
			case TextAnchor.UpperRight:
				inset.x = Screen.width - inset.width;
				inset.y = Screen.height - inset.height;
				break;
			case TextAnchor.MiddleLeft:
				inset.x = 0;
				inset.y = 0.5f * (Screen.height - inset.height);
				break;
			case TextAnchor.MiddleCenter:
				inset.x = 0.5f * (Screen.width - inset.width);
				inset.y = 0.5f * (Screen.height - inset.height);
				break;
			case TextAnchor.MiddleRight:
				inset.x = Screen.width - inset.width;
				inset.y = 0.5f * (Screen.height - inset.height);
				break;
			case TextAnchor.LowerLeft:
				inset.x = 0;
				inset.y = 0;
				break;
			case TextAnchor.LowerCenter:
				inset.x = 0.5f * (Screen.width - inset.width);
				inset.y = 0;
				break;
			case TextAnchor.LowerRight:
				inset.x = Screen.width - inset.width;
				inset.y = 0;
				break;
		}
        
        inset.x += newOffset.x;
        inset.y += newOffset.y;
        
		gui.pixelInset = inset;
	}
}
