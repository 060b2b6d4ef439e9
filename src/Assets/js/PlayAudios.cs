/*
 * Plays clips through the required AudioSource: one clip by index, a custom clip, or every clip in
 * sources in sequence, and Stop interrupts any of these. Completion messages go through message,
 * sent after the custom clip's length via Invoke or after the last clip of the sequence coroutine.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Telletia/Interactions/Play Audios")]
public class PlayAudios : MonoBehaviour {
	public bool autoPlay;
	public bool sendMsgWhenDone;
	public SendMessageObject message;
	public AudioClip[] sources;
	public float delay = 0.1f;
	public float volume = 1.0f;
	
	void Start(){
		if(message.target == null){
			// Defaults the message target to this object when none is set.
			message.target = transform;
		}
		if(autoPlay){
			Invoke("PlayAllVideo", delay);
		}
	}
	
	public void PlayAudioById(int id){
	
		if(id >= sources.Length || id < 0){
			Debug.Log("Audio Id does not exist");
			return;
		}
		// Stopping coroutines ends any running sequence, so it cannot replace this clip at its
		// next step.
		StopAllCoroutines();
		audio.Stop();
		audio.clip = sources[id];
		audio.volume = volume;
		audio.Play();
	}
	
	public void PlayCustomAudio(AudioClip clip){
		StopAllCoroutines();
		audio.Stop();
		audio.clip = clip;
		audio.volume = volume;
		audio.Play();
		if(sendMsgWhenDone){
			CancelInvoke();
			Invoke("SendFinishMessage", clip.length);
		}
	}
	
	public void PlayAllVideo(){
		if(sources.Length == 0) return;
		StopAllCoroutines();
		StartCoroutine(PlayAllAudioCoroutine());
	}
	
	IEnumerator PlayAllAudioCoroutine(){
		foreach(AudioClip clip in sources){
			audio.clip = clip;
			audio.volume = volume;
			audio.Play();
			// Waits the clip's length in scaled game time before moving to the next clip.
			yield return new WaitForSeconds(audio.clip.length);
		}
		if(sendMsgWhenDone) message.Send();
	}
	
	void SendFinishMessage(){
		message.Send();
	}
	
	public bool IsPlaying(){
		return audio.isPlaying;
	}
	
	public bool Stop(bool sendMsgIfRequired){
		// Returns false, cancelling nothing and sending no message, when no clip is playing.
		if(!audio.isPlaying) return false;
		audio.Stop();
		audio.clip = null;
		StopAllCoroutines();
		CancelInvoke();
		if(sendMsgWhenDone && sendMsgIfRequired)
			message.Send();
		return true;
	}
}
