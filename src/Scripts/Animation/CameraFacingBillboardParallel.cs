/*
 * Orients the object parallel to the camera's view plane rather than toward the camera's position,
 * using the main camera if none is set.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Animation/Parallel Billboard")]
public class CameraFacingBillboardParallel : MonoBehaviour
{
    public Camera cameraToLookAt;
    public bool changeOnlyYaw = true;
      
    void Start()
    {
		if( cameraToLookAt == null )
        	cameraToLookAt = Camera.main;
    }

    void Update()
    {
		transform.LookAt( transform.position 
			+ cameraToLookAt.transform.rotation * Vector3.back,
			changeOnlyYaw ? Vector3.up :
				cameraToLookAt.transform.rotation * Vector3.up );
    }
}
