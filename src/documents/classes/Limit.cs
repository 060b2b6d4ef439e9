// A [min, max] range set in the inspector.
[System.Serializable]
public class Limit {
	public float min;
	public float max;

	public Limit(float min, float max) {
		this.min = min;
		this.max = max;
	}

	public float Clamp(float value) {
		if (value < min)
			return min;
		if (value > max)
			return max;
		return value;
	}
}
