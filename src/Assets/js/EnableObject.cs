/*
 * Switches every GameObject in targets on, off, or to the opposite of its own active state,
 * logging each call.
 */
using UnityEngine;

public class EnableObject : MonoBehaviour {
	
	public GameObject[] targets;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetEnable() {
			Debug.Log ("Set enable");
			foreach (GameObject target in targets) {
				target.SetActive(true);
			}
	}
	
	public void SetDisable() {
			Debug.Log ("Set disable");
			foreach (GameObject target in targets) {
				target.SetActive(false);
			}
	}
	
	public void Toggle() {
			Debug.Log ("Set disable");
			foreach (GameObject target in targets) {
				// Each target flips independently, so a mixed set stays mixed.
				target.SetActive(!target.activeSelf);
			}
	}
}
