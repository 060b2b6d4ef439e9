using UnityEngine;

[AddComponentMenu("Telletia/Interactions/Click Manager")]
[RequireComponent(typeof(Camera))]
public class ClickManager : MonoBehaviour {
	public LayerMask mask;
	public float maxDistance = Mathf.Infinity;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Handle native touch events
		if (Input.touchCount == 1) {
			if (Input.GetTouch(0).tapCount == 1) {
				if (Input.GetTouch(0).phase == TouchPhase.Ended) {
					Debug.Log(name + ": Pressed left click.");
				}
				else{
					return;
				}
			}
			else{
				return;
			}
		}
		else{
			return;
		}
		
		// Handle mouse clicks (even on device... Unity Remote specific)
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit, maxDistance, mask)){
			Debug.Log("touch item "+hit.transform.name);
			hit.transform.SendMessage("ItemClick", SendMessageOptions.DontRequireReceiver);
			
		}
	}
}
