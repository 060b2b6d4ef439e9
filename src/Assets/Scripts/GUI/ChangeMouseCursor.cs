/*
 * Swaps in a hand cursor texture while the mouse is over this object, but only if the tagged
 * Player is closer than activeDistance. It goes back to the normal texture, or to the system
 * cursor, when the mouse leaves.
 */
using UnityEngine;

[AddComponentMenu ("Scripts/GUI/Change Mouse Cursor")]
public class ChangeMouseCursor : MonoBehaviour {
	
	public Texture2D normalCursor;
	public Texture2D handCursor;
	Transform thisTransform;
	
	private bool isMouseOver = false;
	private Transform playerTransform;
	public float activeDistance = 50.0f;
	private bool isActive = true;
	
	/// <summary>
	/// Static, so every instance draws the same last-chosen texture.
	/// </summary>
	static Texture2D currentCursor;
	
	void Start () {
		thisTransform = transform;
		// Start needs an object tagged Player to be present.
		playerTransform = GameObject.FindWithTag("Player").transform;
	}
	
	void Update () {
		isActive = (Vector3.Distance(playerTransform.position, thisTransform.position) < activeDistance);
	}
	
	void OnGUI () {
		if( isMouseOver || normalCursor != null ) {
			// The y value is flipped because Input.mousePosition counts from the bottom of the
			// screen and GUI counts from the top.
			GUI.Label(new Rect(Input.mousePosition.x - 12, Screen.height - Input.mousePosition.y - 10, 100.0f, 100.0f), currentCursor);
		}
	}
	
	void OnMouseEnter () {
		if (enabled && isActive) {
			isMouseOver = true;
			if(handCursor != null) {
				ShowHandCursor();
			}
		}
	}
	
	void OnMouseExit () {
		if (enabled && isMouseOver) {
			isMouseOver = false;
			ShowNormalCursor();
		}
	}
	
	private void ShowHandCursor () {
		Screen.showCursor = false;
		currentCursor = handCursor;
	}
	
	private void ShowNormalCursor () {
		// With no normal texture set, the system cursor is shown again, and currentCursor keeps
		// its old value.
		if (normalCursor == null) {
			Screen.showCursor = true;
		} else {
			currentCursor = normalCursor;
		}
	}
}
