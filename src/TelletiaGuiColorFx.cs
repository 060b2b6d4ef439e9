using UnityEngine;


[System.Serializable]
public class TelletiaGuiColorFx {

    private float currentTime;
	public Color startColor = Color.white;
	public Color endColor = new Color(1f,1f,1f,0f);
	public float fadeTime = 1.0f;
	
	private Color _Color1;
	private Color _Color2;

	public void FadeToStart()
	{
		_Color1 = endColor;
		_Color2 = startColor;
		currentTime = 0.0f;
	}
	
	public void FadeToEnd()
	{
		_Color2 = endColor;
		_Color1 = startColor;
		currentTime = 0.0f;
	}
	
	public bool processFade()
	{
		Color currentColor = Color.Lerp(_Color1, _Color2, currentTime / fadeTime);
		GUI.color = currentColor;

		currentTime += Time.deltaTime;
		if(currentTime > fadeTime) 
			return true;
		return false;
	}
	
	public bool processBlink()
	{
		float t = Mathf.SmoothStep(0f, 1f, currentTime / fadeTime);
		Color currentColor = Color.Lerp(_Color1, _Color2, t);
		
		GUI.color = currentColor;
		currentTime += Time.deltaTime;
		
		if (currentTime > fadeTime) 
		{
			if(_Color1.Equals(startColor))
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
