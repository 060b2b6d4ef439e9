/*
 * Runs a list of enable and disable commands on scene objects, either after a delay at Start or
 * whenever Next is called. It can then send a completion message and deactivate its own
 * GameObject. Each GotoNextItem acts on its target or on that target's direct children, and items
 * with no target are skipped.
 */
using UnityEngine;

[System.Serializable]
public class GotoNextItem{
	public enum gotoAction{
		Enable,
		Disable,
		EnableChild,
		DisableChild
	}
	
	public GameObject target;
	public gotoAction action;
	
	public void DoAction(){
		if(target != null){
			switch(action){
				case gotoAction.Enable : target.SetActive(true); break;
				case gotoAction.Disable : target.SetActive(false); break;
				case gotoAction.EnableChild : SetChild(true); break;
				case gotoAction.DisableChild : SetChild(false); break;
			}
		}
	}
	
	private void SetChild(bool state){
		// Iterating a Transform yields only its direct children, so grandchildren keep their own
		// active state.
		foreach(Transform child in target.transform){
			child.gameObject.SetActive(state);
		}
	}
}

[AddComponentMenu("Telletia/Interactions/Goto Next Behaviour")]
public class GotoNextBehaviour : MonoBehaviour {
	public bool autoStart;
	public float delay;
	public bool autoDisable;
	public GotoNextItem[] commands;
	
	public bool sendMessageWhenDone;
	public SendMessageObject message;
	
	void Start () {
		if(autoStart) Invoke("Next", delay);
	}
	
	public void Next(){
	    foreach(GotoNextItem cmd in commands){
			cmd.DoAction();
		}
		if(sendMessageWhenDone) message.Send();
		if(autoDisable) gameObject.SetActive(false);
	}
}
