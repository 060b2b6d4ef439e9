/*
 * Plays and stops the attached ParticleSystem on Invoke timers, optionally auto-stopping after
 * autoStopDelay and sending SendMessageObject lists when stopped by hand or by timer.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Interactions/Particule System Controller")]
[RequireComponent(typeof(ParticleSystem))]
public class ParticuleSystemController : MonoBehaviour {
	public bool autoStart;
	public float delay;
	public bool autoStop;
	public float autoStopDelay;
	public bool autoDisable;
	public bool sendMessagesOnStop;
	public bool sendMessagesOnAutoStop;
	public SendMessageObject[] messages;
	public SendMessageObject[] autoStopMessages;
	
	public bool withChildren = true;
	
	void OnEnable (){
		if(autoStart) Invoke ("StartEmission", delay);
	}
	
	public void StartEmission(){
		// Clears pending timers so a queued start or an old auto-stop cannot fire after this
		// start.
		CancelInvoke();
		particleSystem.Play(withChildren);
		if(autoStop) Invoke ("AutoStopEmission", autoStopDelay);
	}
	
	public void StartEmissionDelayed(){
		CancelInvoke();
		Invoke ("StartEmission", delay);
	}
	
	public void StopEmission(){
		// A manual stop also cancels any pending auto-stop, so autoStopMessages are not sent.
		particleSystem.Stop(withChildren);
		CancelInvoke();
		if(sendMessagesOnStop){
			foreach(SendMessageObject message in messages) message.Send();
		}
	}
	
	public void StopEmissionAndClear(){
		StopEmission();
		particleSystem.Clear(withChildren);
	}
	
	/// <summary>
	/// Timer path; sends autoStopMessages rather than messages.
	/// </summary>
	void AutoStopEmission(){
		particleSystem.Stop(withChildren);
		CancelInvoke();
		if(sendMessagesOnAutoStop){
			foreach(SendMessageObject message in autoStopMessages) message.Send();
		}
	}
}
