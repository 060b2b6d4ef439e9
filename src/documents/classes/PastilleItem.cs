using UnityEngine;

// A pastille placed around a point of interest by PoiBehaviour: its model, place, texture and click messages.
[System.Serializable]
public class PastilleItem {
	public bool isActive = true;
	public GameObject pastilleModel;		// null: the PoiBehaviour's default pastille
	public SendMessageObject[] messages = new SendMessageObject[0];
	public float verticalInclination;		// degrees
	public float horizontalInclination;		// degrees
	public float distanceFromCenter;
	public Texture texture;
}
