using UnityEngine;

// A message to send to a target (set in the inspector), with an optional string argument.
[System.Serializable]
public class SendMessageObject {
	public Transform target;
	public string message;
	public string param;

	public void Send() {
		if (target == null || string.IsNullOrEmpty(message))
			return;

		if (string.IsNullOrEmpty(param))
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(message, param, SendMessageOptions.DontRequireReceiver);
	}
}
