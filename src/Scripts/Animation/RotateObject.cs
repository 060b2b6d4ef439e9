using UnityEngine;

public class RotateObject : MonoBehaviour 
{
    public Vector3 rotationAxis = Vector3.up;
    public float rotationSpeed = 1f;
	
    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Rotate target
		transform.Rotate( rotationAxis, rotationSpeed * Time.deltaTime );
	}
}
