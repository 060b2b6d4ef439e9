/*
 * Animates a UI rectangle between a closed and an opened rectangle, driven by a four-value state.
 * Setting State or calling SwitchState only changes the state, except the immediate states, which
 * snap the rectangle at once. Update must run each frame to move currentRect toward the target and
 * snap it to the end once close enough. Init applies the serialized state, so it should run before
 * first use to seed currentRect.
 */
using UnityEngine;

[System.Serializable]
public class TelletiaUiRectAnim
{
	public TelletiaUiRect openedRect;
	public TelletiaUiRect closedRect;
	
	[SerializeField]
	TelletiaUiRectAnimState state;
	public TelletiaUiRectAnimState State { 
		get { return state; }
		set { 
			// Assigning the current state again does nothing, so a running animation is never
			// restarted.
			if ( value != state )
			{
				switch( value )
				{
					case TelletiaUiRectAnimState.Closed:
						CloseImmediate();
					break;
					
					case TelletiaUiRectAnimState.Closing:
						Close();
					break;
					
					case TelletiaUiRectAnimState.Opening:
						Open();
					break;
					
					case TelletiaUiRectAnimState.Opened:
						OpenImmediate();
					break;
				}
			}
		} 
	}
	Rect currentRect;
	public Rect uiRect { get { return currentRect; } }
	
	public float interpolationSpeed = 1.0f;
	
	/// <summary>
	/// Progress at which the animation snaps to its end, clamped to 0..1 in Lerp; with 0.995,
	/// opening ends at 99.5% and closing at 0.5%.
	/// </summary>
	[HideInInspector]
	public float interpolationLimit = 0.995f;
	
	public void Init()
	{
		switch( state )
		{
			case TelletiaUiRectAnimState.Closed:
				CloseImmediate();
			break;
			
			case TelletiaUiRectAnimState.Closing:
				Close();
			break;
			
			case TelletiaUiRectAnimState.Opening:
				Open();
			break;
			
			case TelletiaUiRectAnimState.Opened:
				OpenImmediate();
			break;
		}
	}
	
	void Open()
	{
		state = TelletiaUiRectAnimState.Opening;
	}
	
	void OpenImmediate()
	{
		currentRect = openedRect.uiRect;
		state = TelletiaUiRectAnimState.Opened;
	}
	
	void Close()
	{
		state = TelletiaUiRectAnimState.Closing;
	}
	
	void CloseImmediate()
	{
		currentRect = closedRect.uiRect;
		state = TelletiaUiRectAnimState.Closed;	
	}
	
	/// <summary>
	/// Reversal starts from the current rectangle, so a half-closed panel reopens from where it is.
	/// </summary>
	public void SwitchState()
	{
		switch( state )
		{
			case TelletiaUiRectAnimState.Closed:
				Open();
			break;
			
			case TelletiaUiRectAnimState.Closing:
				Open();
			break;
			
			case TelletiaUiRectAnimState.Opening:
				Close();
			break;
			
			case TelletiaUiRectAnimState.Opened:
				Close();
			break;
		}
	}
	
	void Lerp()
	{
		if ( state == TelletiaUiRectAnimState.Opened || state == TelletiaUiRectAnimState.Closed )
			return;
		
		interpolationLimit = Mathf.Clamp01( interpolationLimit );
		
		if ( state == TelletiaUiRectAnimState.Opening )
		{
			// The step is deltaTime times speed, e.g. about 0.017 at 60 fps with speed 1; the
			// rectangle nears the target without reaching it exactly, so the limit check snaps it.
			currentRect = TelletiaUiRect.Lerp( currentRect, openedRect.uiRect, Time.deltaTime * interpolationSpeed );
			
			float interpolation = TelletiaUiRect.InverseLerp( closedRect.uiRect, openedRect.uiRect, currentRect );
			
			if ( interpolation >= interpolationLimit )
				OpenImmediate();
		}
		else
		if ( state == TelletiaUiRectAnimState.Closing )
		{
			currentRect = TelletiaUiRect.Lerp( currentRect, closedRect.uiRect, Time.deltaTime * interpolationSpeed );
			
			// Progress is always measured from closed to opened, so closing ends at 1 minus the
			// limit.
			float interpolation = TelletiaUiRect.InverseLerp( closedRect.uiRect, openedRect.uiRect, currentRect );
			
			if ( interpolation <= ( 1.0f - interpolationLimit ) )
				CloseImmediate();
		}
	}
	
	public void Update()
	{
		Lerp();
	}
}
