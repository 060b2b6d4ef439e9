/*
 * Plays one named clip on a target Animation after an optional delay, optionally in reverse, and
 * sends SendMessageObject entries when it ends. Start sets up reverse playback, PlayWithDelay
 * starts the crossfade and sets playing, and Update polls until the clip ends, then sends the
 * messages once and clears playing. Sample poses the clip at a given time without leaving it
 * running.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Telletia/Animation/Play Animation")]
public class PlayAnimation : MonoBehaviour 
{
	public bool autoStart = true;
	public Animation target;
	public string animationName = string.Empty;
    public float animSpeed = 1.0f;
	public float blendTime = 0;
    public float delayBeforePlay = 0;
	public bool sendMessageOnFinish = false;
	public SendMessageObject[] messages;
	
	private bool playing = false;
	private bool waitingForDelay = false;
	
	
	// Use this for initialization
	void Start () 
	{
        // A negative speed plays backwards, so the clip starts from its end (normalizedTime 1).
        if (animSpeed < 0)
        {
            target[animationName].normalizedTime = 1f;
        }

		if( autoStart )
		{
			PlayTargetAnimation();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( playing == true )
		{
			// ClampForever keeps the clip reported as playing past its end, so the end is found
			// from normalizedTime leaving 0..1 in the play direction.
			if( ( target[animationName].wrapMode == WrapMode.ClampForever && ( animSpeed < 0 ? target[ animationName ].normalizedTime < 0f : target[ animationName ].normalizedTime > 1.0f ) ) ||
			   !target.IsPlaying( animationName ) )
			{
				//sendMessage to others
				if( sendMessageOnFinish == true )
				{
					for( int i = 0; i < messages.Length; i++ )
					{
						messages[ i ].Send();
					}
				}
				
				playing = false;
			}
		}	
	}
	
	private void PlayTargetAnimation()
	{
		StartCoroutine( PlayWithDelay() );
	}
	
	private void StopTargetAnimation()
	{
		target.Stop( animationName );
		playing = false;
	}

	IEnumerator PlayWithDelay()
	{
		// wait for some time first
		waitingForDelay = true;
		yield return new WaitForSeconds( delayBeforePlay );
		
		//start playing the animation
        target[animationName].speed = animSpeed;
		target.CrossFade( animationName, blendTime );
		waitingForDelay = false;
		playing = true;
	}
	
	public bool IsPlaying()
	{
		// Also true during the delay, before the clip has started.
		return target.IsPlaying( animationName ) || waitingForDelay;
	}
	
	public void RewindTargetAnimation()
	{
		target.Rewind( animationName );
	}

	public void SampleBegin()
	{
		Sample(0);
	}

	public void SampleEnd()
	{
		Sample( target[animationName].length );
	}

	// Sample Animations
	public void Sample(float time)
	{
		target[animationName].enabled = true;
		target[animationName].time = time;
		target[animationName].weight = 1.0f;
		target.Sample();
		// Disabling the clip again keeps the sampled pose from playing on.
		target[animationName].enabled = false;
	}
}
