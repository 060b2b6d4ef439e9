/*
 * Plays full-screen handheld movies from paths or a given string, with one shared color, control
 * mode and scaling mode, optionally sending message afterwards.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Interactions/Play Mobile Videos")]
public class PlayMobileVideos : MonoBehaviour {
	public bool autoPlay;
	public bool sendMsgWhenDone;
	public SendMessageObject message;
	public string[] paths;
	public float delay = 0.1f;
	
	public FullScreenMovieControlMode controlMode;
	public Color backgroundColor = Color.black;
	public FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit;
	
	void Start(){
		// An unset message target falls back to this object's transform.
		if(message.target == null){
			message.target = transform;
		}
		if(autoPlay){
			Invoke("PlayAllVideo", delay);
		}
	}
	
	public void PlayVideoById(int id){
	
		// Valid ids run from 0 to paths.Length - 1; with three paths, id 3 only logs.
		if(id >= paths.Length || id < 0){
			Debug.Log("Video Id does not exist");
			return;
		}
		Handheld.PlayFullScreenMovie(paths[id], backgroundColor, controlMode, scalingMode);
	}
	
	public void PlayCustomVideo(string str){
		Handheld.PlayFullScreenMovie(str, backgroundColor, controlMode, scalingMode);
		if(sendMsgWhenDone) message.Send();
	}
	
	public void PlayAllVideo(){
		if(paths.Length == 0) return;
		foreach(string path in paths){
			Handheld.PlayFullScreenMovie(path, backgroundColor, controlMode, scalingMode);
		}
		// Sent once after the loop, not per video.
		if(sendMsgWhenDone) message.Send();
	}
}
