using UnityEngine;

// Touch look controller: GyroTouchSwitch switches it on (touch mode) and off (gyroscope mode).
public class TouchLook : MonoBehaviour {
}
