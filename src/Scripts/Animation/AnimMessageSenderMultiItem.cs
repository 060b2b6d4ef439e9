/*
 * Tracks whether a named animation clip's looped playback time lies inside a time window, sending
 * one message to the target on entering it and another on leaving it. The owner calls Check
 * repeatedly, and StopCheck and StartCheck turn the test off and on.
 */
using UnityEngine;

[System.Serializable]
public class AnimMessageSenderMultiItem 
{
	public string animationName = string.Empty;
    public Animation animationTarget;
    public Transform target;
    
    /// <summary>
    /// Both bounds default to -1, so no window is active until minimumTime is less than
    /// maximumTime.
    /// </summary>
    public float minimumTime = -1;
    public float maximumTime = -1;
    
    public string inMsg = string.Empty;
	public string outMsg = string.Empty;

    public bool inRange;
	
	private float currentAnimationTime;
	private bool check = true;	
				
	public void StopCheck()
	{
		check = false;
	}
	
	public void StartCheck()
	{
		check = true;
	}
	
	public void Check()
	{
		if( !check )
			return;
		
        if ( target != null && animationTarget!= null && animationTarget.IsPlaying( animationName ) && minimumTime < maximumTime)
		{
			// The modulo folds looped playback time into one clip length, e.g. time 5.5 with
			// length 2 gives 1.5.
			currentAnimationTime = animationTarget[animationName].time % animationTarget[animationName].length;

            if ((currentAnimationTime > minimumTime) && (currentAnimationTime < maximumTime))
			{
				if (inRange == false)
				{
					inRange = true;
					
					if( inMsg != string.Empty )
						target.SendMessage( inMsg, SendMessageOptions.DontRequireReceiver );
				}
			}
			else
		    if (inRange)
			{
				inRange = false;
			
				if( outMsg != string.Empty )
					target.SendMessage( outMsg, SendMessageOptions.DontRequireReceiver );                
			}						
		}		
	}	
}
