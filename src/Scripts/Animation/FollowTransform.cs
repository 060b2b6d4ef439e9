/*
 * Each frame, moves the object to the target's position plus a world-space offset. When
 * faceForward is set, it also takes its rotation from two of the target's local axes, one chosen
 * as forward and the other as up. targetTransform must be assigned, because Update uses it without
 * a null check.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Navigation/Follow Transform")]
public class FollowTransform : MonoBehaviour 
{
	public enum FaceAxis
	{
		Xforward_Yup,
		Xforward_Zup,
		Yforward_Xup,
		Yforward_Zup,
		Zforward_Xup,
		Zforward_Yup,
	}
	
	/// <summary>
	/// Names the target axis used as forward first and the one used as up second.
	/// </summary>
	public FaceAxis targetMatchAxis = FaceAxis.Zforward_Yup;
	public Transform targetTransform = null;
    public bool faceForward = false;
    public bool invertForwardAxis = false;
    public bool invertUpAxis = false;
	/// <summary>
	/// Added in world space, so it does not turn with the target.
	/// </summary>
	public Vector3 offset = Vector3.zero;
	
	private Transform thisTransform;
	
	// Use this for initialization
	void Start () 
	{
		thisTransform = transform;	
	}
	
	// Update is called once per frame
	void Update () 
	{
		thisTransform.position = targetTransform.position + offset;
		
		if( faceForward )
		{
			// Each sign flips its axis independently, so Zforward_Yup with both inverted faces
			// -forward with -up as up.
			float forwardSign = invertForwardAxis ? -1.0f : 1.0f;
			float upSign = invertUpAxis ? -1.0f : 1.0f;			
			
			switch( targetMatchAxis )
			{
				case FaceAxis.Xforward_Yup:
					// Each case pairs two different perpendicular target axes, so LookRotation
					// always gets an up vector that is not parallel to forward.
					thisTransform.rotation = Quaternion.LookRotation( forwardSign * targetTransform.right, upSign * targetTransform.up );
					break;
				case FaceAxis.Xforward_Zup:
					thisTransform.rotation = Quaternion.LookRotation( forwardSign * targetTransform.right, upSign * targetTransform.forward );
					break;				
				case FaceAxis.Yforward_Xup:
					thisTransform.rotation = Quaternion.LookRotation( forwardSign * targetTransform.up, upSign * targetTransform.right );
					break;
				case FaceAxis.Yforward_Zup:
					thisTransform.rotation = Quaternion.LookRotation( forwardSign * targetTransform.up, upSign * targetTransform.forward );
					break;
				case FaceAxis.Zforward_Xup:
					thisTransform.rotation = Quaternion.LookRotation( forwardSign * targetTransform.forward, upSign * targetTransform.right );
					break;
				case FaceAxis.Zforward_Yup:
			        thisTransform.rotation = Quaternion.LookRotation( forwardSign * targetTransform.forward, upSign * targetTransform.up );
					break;
			}
		}
	}

}
