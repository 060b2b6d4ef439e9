// Stand-in for the outside plug-in AndroidOrientationSensor (the device's orientation sensor), not the real one:
// the host sets its reading.
using UnityEngine;

public class AndroidOrientationSensor : MonoBehaviour
{
	// Host settings: the sensor's orientation (Euler angles, degrees), and whether it has one yet
	public Vector3 orientation;
	public bool hasOrientation;

	public bool getOrientation(ref Vector3 angles)
	{
		if (!hasOrientation)
			return false;
		angles = orientation;
		return true;
	}
}
