using UnityEngine;

// Navigation mode of the scene: GPS (the device's position moves the view), a point of interest, or none.
public class NavManager : MonoBehaviour {
	public enum NavState { none, gpsMode, poiMode };

	public float meshHeightOffset;			// GPS height above the collision mesh
	public bool clampGpsToCollisionMesh;

	private NavState state = NavState.none;

	public NavState State {
		get { return state; }
		set { state = value; }
	}

	public void SetGpsMode() {
		state = NavState.gpsMode;
	}
}
