// Stand-in for Unity (not the real engine): Input with touches, mouse, keys, axes, location, gyroscope, compass.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Touch[] touchList = new Touch[0];
		static Vector3 mouse;
		static bool[] held = new bool[3];
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static LocationService locationService = new LocationService();
		static Gyroscope gyroscope = new Gyroscope();
		static Compass compassSensor = new Compass();

		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		// Host: y up from the bottom left; follows the first touch while there is one, as on a device.
		public static Vector3 mousePosition
		{
			get { return mouse; }
			set { mouse = value; }
		}

		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static LocationService location { get { return locationService; } }
		public static Gyroscope gyro { get { return gyroscope; } }
		public static Compass compass { get { return compassSensor; } }

		// Host: the fingers on the screen from now on. Ended touches last one frame;
		// the others stay (Stationary, no delta) until the host sets new ones.
		public static void SetTouches(params Touch[] list)
		{
			touchList = (Touch[])list.Clone();
			if (touchList.Length > 0)
				mouse = new Vector3(touchList[0].position.x, touchList[0].position.y, 0f);
		}

		// Host: a mouse button held (true) or released (false).
		public static void SetMouseButton(int button, bool down) { held[button] = down; }
		// Host: a key pressed during the next frame.
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		// Host: an axis value; "Mouse ..." axes are per-frame deltas, cleared after the frame.
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void BeginFrame()
		{
			locationService.Tick();
			AsyncOperation.Tick();
			WebCamTexture.Tick();
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			foreach (string k in new List<string>(axes.Keys))
				if (k.StartsWith("Mouse"))
					axes.Remove(k);
			List<Touch> left = new List<Touch>();
			foreach (Touch t in touchList) {
				if (t.phase == TouchPhase.Ended)
					continue;
				Touch s = t;
				s.phase = TouchPhase.Stationary;
				s.deltaPosition = Vector2.zero;
				left.Add(s);
			}
			touchList = left.ToArray();
		}

		internal static void ResetState()
		{
			touchList = new Touch[0];
			mouse = Vector3.zero;
			held = new bool[3];
			keysDown.Clear();
			axes.Clear();
			locationService = new LocationService();
			gyroscope = new Gyroscope();
			compassSensor = new Compass();
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public enum KeyCode
	{
		Escape = 27
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude, longitude, altitude, horizontalAccuracy, verticalAccuracy;
	}

	public class LocationService
	{
		LocationServiceStatus state = LocationServiceStatus.Stopped;

		// Host: whether the user allows location (default true).
		public bool isEnabledByUser { get; set; } = true;
		// Host: the fix the device reports.
		public LocationInfo lastData { get; set; }
		// Host: keeps a started service at Initializing while true.
		public bool holdInitializing { get; set; }

		public LocationServiceStatus status { get { return state; } }

		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
		{
			if (state != LocationServiceStatus.Running)
				state = LocationServiceStatus.Initializing;
		}

		public void Stop() { state = LocationServiceStatus.Stopped; }

		internal void Tick()
		{
			if (state == LocationServiceStatus.Initializing && !holdInitializing)
				state = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
		}
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public float updateInterval { get; set; }
		// Host: the device's attitude and gravity.
		public Quaternion attitude { get; set; } = Quaternion.identity;
		public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
	}

	public class Compass
	{
		public bool enabled { get; set; }
		// Host: the last reading, its time and the heading.
		public double timestamp { get; set; }
		public Vector3 rawVector { get; set; }
		public float magneticHeading { get; set; }
	}
}
