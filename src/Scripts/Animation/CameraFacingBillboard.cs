/*
 * Turns the object each frame to face the camera, using the main camera if none is set.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera cameraToLookAt;
      
    void Start()
    {
		if( cameraToLookAt == null )
        	cameraToLookAt = Camera.main;
    }

    void Update()
    {
	    Vector3 v = cameraToLookAt.transform.position - transform.position;
        // This makes the look target the camera's x and z at the object's own height, so the
        // object only turns about the vertical.
        v.x = v.z = 0.0f;
        transform.LookAt(cameraToLookAt.transform.position - v);
    }
}
