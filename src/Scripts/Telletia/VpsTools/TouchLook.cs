using UnityEngine;

// Touch look controller: GyroTouchSwitch switches it on (touch mode) and off (gyroscope mode).
// While enabled, a one-finger drag turns its object as if the finger dragged the scene.
public class TouchLook : MonoBehaviour {
	public float speed = 0.2f; // degrees per pixel
	
	void Update () {
		if(Input.touchCount != 1 || Input.GetTouch(0).phase != TouchPhase.Moved)
			return;
		
		Vector2 delta = Input.GetTouch(0).deltaPosition;
		// yaw around the world's up, pitch around the object's right: no roll
		transform.Rotate(new Vector3(0, -delta.x * speed, 0), Space.World);
		transform.Rotate(new Vector3(delta.y * speed, 0, 0), Space.Self);
	}
}
