using UnityEngine;

// Base of the Telletia managers (GpsManager, GpsManagerDist).
public class TelletiaManagerTemplate<T> : MonoBehaviour where T : TelletiaManagerTemplate<T>
{
	// Subclasses with their own OnDestroy call it through base.OnDestroy(); the base holds nothing to release.
	protected void OnDestroy()
	{
	}
}
