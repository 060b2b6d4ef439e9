/*
 * Each frame, reads the nav manager's state: gpsMode forces gyro look on and touch look off, and
 * the menu is enabled only in poiMode. SetGyro and SetTouch toggle the two look inputs against
 * each other.
 */
using UnityEngine;

public class GyroTouchSwitch : MonoBehaviour {
	public NavManager manager;
	public InertialMouvementUnit gyro;
	public TouchLook touch;
	public BasicMenuButton menu;
	
	// Use this for initialization
	public void Start () {
		menu.enabled = false;
	}
	
	// Update is called once per frame
	public void Update () {
		if(manager.State == NavManager.NavState.gpsMode)
		{
			// While in gpsMode, a switch made by SetTouch disables gyro, so the next frame
			// switches back to gyro.
			if(!gyro.enabled)
				SetGyro();
			
			menu.enabled = false;
		}
		
		
		else if(manager.State == NavManager.NavState.poiMode)
		{
			menu.enabled = true;
		}
		
		else
		{
			menu.enabled = false;
		}
	}
	
	public void SetGyro()
	{
		if(touch != null)
			touch.enabled = false;
		if(gyro != null)
			gyro.enabled = true;
	}
	
	public void SetTouch()
	{
		if(touch != null)
			touch.enabled = true;
		if(gyro != null)
			gyro.enabled = false;
	}
}
