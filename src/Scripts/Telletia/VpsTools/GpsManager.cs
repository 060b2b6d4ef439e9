/*
 * Turns live device GPS fixes into scene positions for a target Transform and reports service
 * problems through message windows. StartGPS starts Unity's location service in a coroutine that
 * waits for it to leave Initializing. After that, each Update reads the last fix while the status
 * is Running and moves gpsTarget. A fix goes from degrees to projected map coordinates through the
 * shared converter, then to scene space as an offset from the reference pair
 * sigMainCoord/sceneMainCoord. All messages use window id 100, so only one can be shown at a time.
 */
using UnityEngine;
using System.Collections;

public class GpsManager : TelletiaManagerTemplate<GpsManager>
 {
	/// <summary>
	/// Each ConvertFromGPSpos call overwrites myXposition/myYposition on this one instance, so
	/// every caller reads both values right after its own conversion and before any other
	/// conversion.
	/// </summary>
	TelletiaGpsConverter converter = new TelletiaGpsConverter(TelletiaGpsConverter.coordSystem.Lambert_2_Etendu);
	public int activationTimeout = 20;
	public bool autoStart;
	public float desiredAccuracyInMeters = 10;
	public float updateDistanceInMeters = 10;
	
	public bool showDistanceWarning = true;
	public float warningDistance = 2000;
	/// <summary>
	/// Seconds since the distance warning was last shown, counted only while the service runs.
	/// StartGPS seeds it with warningRepeatTime so the first warning can appear at once.
	/// </summary>
	private float warningRepeatDeltaTimeDistance;
	
	public bool showAccuracyWarning = true;
	public float minHAccuracy = 50;
	public float minVAccuracy = 50;
	private float warningRepeatDeltaTimeAccuracy;
	
	public bool repeatWarning = true;
	public float warningRepeatTime = 60;
	
	public bool showDebugInfo = false;
	public TelletiaUiManager uiManager;
	public TelletiaUiRect area;
	
	public TextAsset windowErrorTitle;
	public TextAsset windowWarningTitle;
	
	public TextAsset serviceErrorMessage;
	public TextAsset timeoutErrorMessage;
	
	public TextAsset distanceWarningMessage;
	public TextAsset signalWarningMessage;
	
	public Vector2 messageWindowSize = new Vector2(400, 150);
	
	public Vector3 sceneMainCoord = new Vector3(0, 0, 0);
	public Vector2 gpsMainCoord = new Vector2(0, 0);	
	public float gpsMainAltitude;
	/// <summary>
	/// Reference point in projected coordinates, with easting in x, gpsMainAltitude in y and
	/// northing in z. It is the point that maps onto sceneMainCoord.
	/// </summary>
	private Vector3 sigMainCoord;
	
	private Vector3 sigCurrentCoord;
	private Vector3 sceneCurrentCoord;
	
	public bool useLocalDisplacement;
	public bool useGpsAltitude = true;
	
	public Transform gpsTarget;
    // Use this for initialization


  
	void Start()
	{ 		
		// Computes the projected reference from the Inspector values. Call resetSigMainCoord again
		// if gpsMainCoord or gpsMainAltitude change at runtime.
		resetSigMainCoord();
	}
	

	void OnEnable()
	{

		// Unity calls OnEnable before Start on the first enable, so the service may already be
		// starting while sigMainCoord is still zero. Update only converts fixes once the status is
		// Running.
		if(autoStart)
		{
			StartGPS();
		}
		
}
	
	public void resetSigMainCoord()
	{
		// gpsMainCoord.x is latitude and .y is longitude, in degrees. This matches the order
		// Update uses when it builds the vector from a fix.
		converter.ConvertFromGPSpos(Mathf.Deg2Rad * gpsMainCoord.x, Mathf.Deg2Rad * gpsMainCoord.y);
		sigMainCoord.x = (float) converter.myXposition;
		sigMainCoord.z = (float) converter.myYposition;
		sigMainCoord.y = gpsMainAltitude;
	}
	
	public void StartGPS()
	{
		StartCoroutine(StartGPScoroutine());
		// Both repeat timers start full, so a warning can show on the first qualifying frame after
		// a start.
		warningRepeatDeltaTimeDistance = warningRepeatTime;
		warningRepeatDeltaTimeAccuracy = warningRepeatTime;
	}
	
	private IEnumerator StartGPScoroutine()
	{
		Debug.Log("Starting Gps");
		// Start service before querying location
        Input.location.Start(desiredAccuracyInMeters, updateDistanceInMeters);
        // Wait until service initializes
        int maxWait = activationTimeout;
        // Polls once per second, so activationTimeout is roughly the number of seconds to wait.
        // With 20, the loop ends after about 20 one-second waits or as soon as the status changes.
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
            yield return new WaitForSeconds(1);
            maxWait--;
        }
		
        // Service didn't initialize in time
        if (maxWait < 1 && Input.location.status == LocationServiceStatus.Initializing) {
            print("Timed out");
			
			// Removing id 100 first makes this error replace whatever warning is open, because
			// every message here shares that id.
			MyGuiWindowManager.instance.removeWindow(100);
			MyGuiWindowManager.instance.createMessageWindow(100, messageWindowSize, windowErrorTitle.text, timeoutErrorMessage.text, MyGuiWindowManager.WindowType.okBtn);
			
			
			
            yield break;
        }
		
		
        // Connection has failed
        if (Input.location.status == LocationServiceStatus.Failed || Input.location.status == LocationServiceStatus.Stopped || Input.location.isEnabledByUser == false) {

			// This error also replaces any open window. The coroutine does not stop after it, so
			// the final log line still runs.
			MyGuiWindowManager.instance.removeWindow(100);
			MyGuiWindowManager.instance.createMessageWindow(100, messageWindowSize, windowErrorTitle.text, serviceErrorMessage.text, MyGuiWindowManager.WindowType.okBtn);
			
           print("User denied access to device location");
        } 
		
		Debug.Log("Gps start coroutine done : " + Input.location.status);
		
	}
	
	void OnDisable()
	{
		StopGps();
	}
	
	public void StopGps()
	{
		Input.location.Stop();
	}
	
	public LocationInfo GpsCurrentLocation
	{
		
		get
		{
		return Input.location.lastData;
		}
	}
	
	public LocationServiceStatus GpsState
	{
		get
		{
		return Input.location.status;
		}
	}
	
	void Update()
	{
		if (gpsTarget != null)
		{
		// Nothing moves until the service reports Running, so the target keeps its last position
		// while it is starting, stopped or failed.
		if (Input.location.status == LocationServiceStatus.Running)
		{
			LocationInfo loc =  Input.location.lastData;
			
			
			
			// Scene position as sceneMainCoord plus the projected offset of the fix from the
			// reference, with the fix altitude taken relative to gpsMainAltitude.
			Vector3 pos = gpsToScene(new Vector2(loc.latitude, loc.longitude), loc.altitude);
			
			if (useLocalDisplacement)
			{
				if (useGpsAltitude)
				{
					gpsTarget.localPosition = pos;
				}
				else
				{
					// Altitude is cleared before the distance warning below. With useGpsAltitude
					// off, that check measures horizontal distance only.
					pos.y = 0;
					gpsTarget.localPosition = pos;
				}
			}
			else
			{
				if (useGpsAltitude)
				{
					gpsTarget.position = pos;
				}
				else
				{
					pos.y = 0;
					gpsTarget.position = pos;
				}				
			}
			
			
			
			
			
			// pos.magnitude is the distance from the scene origin, not from sceneMainCoord. The
			// warning waits until no window 100 is visible and at least warningRepeatTime seconds
			// have passed since the last one.
			if (showDistanceWarning && pos.magnitude > warningDistance && warningRepeatDeltaTimeDistance >= warningRepeatTime && MyGuiWindowManager.instance.isWindowVisible(100) == false)
			{
				MyGuiWindowManager.instance.createMessageWindow(100, messageWindowSize, windowWarningTitle.text, distanceWarningMessage.text, MyGuiWindowManager.WindowType.okBtn);
				
				warningRepeatDeltaTimeDistance = 0;
			}
			
			
			if (showAccuracyWarning)
			{
				// Larger accuracy values mean a worse fix, so exceeding either limit counts as
				// weak signal. The same repeat and window checks apply as for distance.
				if (loc.horizontalAccuracy > minHAccuracy || loc.verticalAccuracy > minVAccuracy)
				{
					if (warningRepeatDeltaTimeAccuracy >= warningRepeatTime && MyGuiWindowManager.instance.isWindowVisible(100) == false)
					{
						
						MyGuiWindowManager.instance.createMessageWindow(100, messageWindowSize, windowWarningTitle.text, signalWarningMessage.text, MyGuiWindowManager.WindowType.okBtn);
						
						
						
						warningRepeatDeltaTimeAccuracy = 0;
					}
				}
			}
			
			
			// Timers advance only on frames with a running service and a target, so time spent
			// stopped does not count toward a repeat.
			warningRepeatDeltaTimeDistance += Time.deltaTime;
			warningRepeatDeltaTimeAccuracy += Time.deltaTime;
			
		}	
	}
	}
	void OnGUI()
	{

		
		if (showDebugInfo)
		{
			
			if (uiManager != null)
			{
				// Applies the UI manager's matrix before layout so area.uiRect is placed in its
				// coordinate space.
				uiManager.setUiMatrix();
			}
			
			GUILayout.BeginArea(area.uiRect);
			
					GUILayout.BeginVertical();
			
					
					
					
					// Shows the raw fix only while Running. Otherwise it shows just the target
					// positions.
					if (Input.location.status == LocationServiceStatus.Running)
					{
						
						
						
						LocationInfo loc = Input.location.lastData;
						
						GUILayout.Label("GPS state  OK : " + 
								"\nLatitude " + loc.latitude +
								 " : Longitude " + loc.longitude +
								"\nAltitude " + loc.altitude+
								"\nHAccuracy " + loc.horizontalAccuracy+
								"\nVAccuracy " + loc.verticalAccuracy);
						
						

						
						
						
						if (gpsTarget != null)
						{
						GUILayout.Label("Target Global Position: " + gpsTarget.position);
						
						GUILayout.Label("Target Local Position: " + gpsTarget.localPosition);
						
						GUILayout.Label("Version: 0.8.3");
						}
						
					}
					else
					{
						GUILayout.Label("GPS state   not OK : ");
						
						
						
						
						if (gpsTarget != null)
						{
						
						
						GUILayout.Label("Target Global Position : " + gpsTarget.position);
						
						GUILayout.Label("Target Local Position : " + gpsTarget.localPosition);
						
						GUILayout.Label("Version: 0.8.3");
						}
						
						
						
						
						
					}
					
					
		
					GUILayout.EndVertical();
					
					GUILayout.EndArea();
		}
	}
	
	
	
	
	
	Vector2 gpsToSig(Vector2 gps)
	{
		// Two-dimensional form of the projection: easting in x, northing in y, no altitude.
		converter.ConvertFromGPSpos(Mathf.Deg2Rad * gps.x, Mathf.Deg2Rad * gps.y);
		return new Vector2((float)converter.myXposition, (float) converter.myYposition);
	}
	
	
	Vector3 gpsToSig(Vector2 gps, float altitude)
	{
		converter.ConvertFromGPSpos(Mathf.Deg2Rad * gps.x, Mathf.Deg2Rad * gps.y);
		// Projected northing goes into z and altitude into y, so the result lines up with Unity's
		// ground plane.
		return new Vector3((float)converter.myXposition, altitude, (float) converter.myYposition);
	}
	
	
	Vector2 sigToScene(Vector2 sig)
	{
		// Two-dimensional counterpart of sigToScene: sig.y (northing) is offset against the z
		// components of the references.
		return new Vector2(sceneMainCoord.x + (sig.x - sigMainCoord.x), sceneMainCoord.z + (sig.y - sigMainCoord.z));
	}

	Vector3 sigToScene(Vector3 sig)
	{
		// Example: with sigMainCoord (600000, 50, 2400000) and sceneMainCoord at the origin, sig
		// (600100, 55, 2400020) maps to scene (100, 5, 20).
		return sceneMainCoord + (sig - sigMainCoord);
	}
	
	Vector2 gpsToScene(Vector2 gps)
	{
		return sigToScene(gpsToSig(gps));
	}
	
	Vector3 gpsToScene(Vector2 gps, float altitude)
	{
		return sigToScene(gpsToSig(gps, altitude));
	}
	
	
	
}
