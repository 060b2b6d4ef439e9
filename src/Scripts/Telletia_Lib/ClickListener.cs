/*
 * Passes a click on to a list of targets: ItemClick sends each item's message by name to that
 * item's target.
 */
using System;
using UnityEngine;

[Serializable]
public class ClickListenerItem
{
    public string message;
    public Transform target;
    public string argument;
}

[AddComponentMenu("Telletia/Interactions/Click Listener")]
public class ClickListener : MonoBehaviour {
    
	public ClickListenerItem[] items;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void ItemClick()
    {
		// Clicks are ignored while this object's renderer is hidden.
		if (!renderer.enabled) 
			return;
		
		foreach (ClickListenerItem i in items) 
		{
						if (i.target != null) 
			{
				// A null argument sends the message with no parameter. DontRequireReceiver keeps
				// targets that lack the method from raising an error.
				if (i.argument == null)
                    i.target.SendMessage(i.message, SendMessageOptions.DontRequireReceiver);
				else
					i.target.SendMessage(i.message, i.argument, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

}
