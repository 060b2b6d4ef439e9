/*
 * Fires message at messageTarget once per single-finger press on this GUITexture, using released
 * as an edge latch.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Communication/GUI Texture Send Message")]
[RequireComponent(typeof(GUITexture))]
public class GuiTextureSendMessage : MonoBehaviour {
	public string message = string.Empty;
	public Transform messageTarget;
	GUITexture gui;
		
	/// <summary>
	/// Stays false while the finger stays on the texture, so holding sends only once.
	/// </summary>
	bool released = true;
		
	void Start (){
		gui = GetComponent<GUITexture> ();
	}
	
	
	void Update () {
		int fingerCount = Input.touchCount;
		if (fingerCount == 1) {
			if (gui.HitTest (Input.touches[0].position)) {
				if (released){
					messageTarget.SendMessage(message);
					released = false;
					}
			}
			else {
				released = true;
			}
		}
		else if (fingerCount == 0) {
			released = true;
		}
	}
}
