/*
 * Drives GUI.color from one color to another over fadeTime seconds, advancing once per call, so
 * GUI drawn afterwards is tinted. FadeToStart or FadeToEnd picks the direction and resets the
 * clock. processFade runs a single leg, while processBlink loops from start to end and back.
 */
using UnityEngine;


[System.Serializable]
public class TelletiaGuiColorFx {

    private float currentTime;
	public Color startColor = Color.white;
	public Color endColor = new Color(1f,1f,1f,0f);
	public float fadeTime = 1.0f;
	
	private Color fromColor;
	private Color toColor;

	public void FadeToStart()
	{
		fromColor = endColor;
		toColor = startColor;
		currentTime = 0.0f;
	}
	
	public void FadeToEnd()
	{
		toColor = endColor;
		fromColor = startColor;
		currentTime = 0.0f;
	}
	
	public bool processFade()
	{
		Color currentColor = Color.Lerp(fromColor, toColor, currentTime / fadeTime);
		GUI.color = currentColor;

		currentTime += Time.deltaTime;
		if(currentTime > fadeTime) 
			return true;
		return false;
	}
	
	public bool processBlink()
	{
		float t = Mathf.SmoothStep(0f, 1f, currentTime / fadeTime);
		Color currentColor = Color.Lerp(fromColor, toColor, t);
		
		GUI.color = currentColor;
		currentTime += Time.deltaTime;
		
		if (currentTime > fadeTime) 
		{
			// A finished start-to-end leg turns around. A finished return leg restarts the cycle
			// and reports true, once per full blink.
			if(fromColor.Equals(startColor))
			{
				FadeToStart();
			}
			else
			{
				FadeToEnd();
				return true;
			}
		}
		return false;
	}
	
	public float animationProgressRatio {
		get {
			return currentTime / fadeTime;
		}
	}
}
