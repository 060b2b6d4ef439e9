/*
 * Places a target Transform in the scene from GPS fixes. Each fix becomes a distance and initial
 * bearing from the reference coordinate m_V2_GPSMainCoord, laid out around m_V3_SceneMainCoord
 * with +x east and +z north. StartGPS launches a coroutine that waits for the location service and
 * then calls OnGPSStarted, which sets the three flags that gate Update. StopGps clears them again.
 * Without GPS altitude, Update casts a ray down to sit the target m_f_DefaultGPSAltitude above
 * whatever it hits. Calibration mode instead shifts the result by m_f_CurrentGPSAltitude. Warnings
 * share window id 100 and never open over another visible window.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;


public class GpsManagerDist : TelletiaManagerTemplate<GpsManagerDist>
{
	public int m_i_ActivationTimeout = 20;
	public float m_f_DesiredAccuracyInMeters = 1.0f;
	public float m_f_UpdateDistanceInMeters = 1.0f;
	
	public bool m_b_ShowDistanceWarning;
	public float m_f_WarningDistance = 2500;
	private float m_f_WarningRepeatDeltaTimeDistance;
	
	public bool m_b_ShowAccuracyWarning = true;
	public float m_f_MinHAccuracy = 50;
	public float m_f_MinVAccuracy = 50;
	private float m_f_WarningRepeatDeltaTimeAccuracy;
	/// <summary>
	/// Seconds spent waiting for initialization. It is reset only when the initialization message
	/// is shown, so waiting carries over between starts.
	/// </summary>
	private float m_f_WarningRepeatDeltaTimeInitialization;
	
	public bool m_b_RepeatWarning = true;
	public float m_f_WarningRepeatTime = 60;

	[HideInInspector]
	public Vector3 m_V3_SceneMainCoord = new Vector3(0, 0, 0);
	[HideInInspector]
	public Vector2 m_V2_GPSMainCoord = new Vector2(0, 0);
	public float m_f_GPSMainAltitude;
	private float m_f_HaversineDistance;
	private float m_f_PythagoreDistance;
	private float m_f_BearingToSceneCenter;
	
	public bool m_b_AutoStart;
	public bool m_b_UseLocalDisplacement;
	public bool m_b_UseGPSAltitude;
	public Transform m_T_GPSTarget;
	
	public TextAsset windowErrorTitle;
	public TextAsset windowWarningTitle;
	
	public TextAsset serviceErrorMessage;
	public TextAsset timeoutErrorMessage;
	
	public TextAsset distanceWarningMessage;
	public TextAsset signalWarningMessage;
	public TextAsset initializationMessage;
	
	public Vector2 messageWindowSize = new Vector2(400, 150);
	
	private Vector3 m_V3_Position;
	
	private bool m_b_GPSStarted;
	private bool m_b_GPSShouldBeUsed;
	private bool m_b_AllowGPSUpdate;
	/// <summary>
	/// When true, Update skips ground snapping and offsets the target by minus
	/// m_f_CurrentGPSAltitude instead.
	/// </summary>
	private bool m_b_CalibrateGPSAltitude = false; 
	public float m_f_CurrentGPSAltitude;
	[HideInInspector]
	public float m_f_DefaultGPSAltitude = 1.65f;
	
	private Vector3 m_V3_LastValidPosition = Vector3.zero;
	
	private bool m_b_DemoMode = false;
	private bool m_b_ModelLoc = true;

	/// <summary>
	/// Equals pi/180. Haversine_Meters and CourseFromAToB work in radians, while callers here pass
	/// degrees.
	/// </summary>
	private static double DEG_TO_RAD = 0.0174532925199432957;
	// The earth's radius in meters
	private static double EARTH_RADIUS_IN_METERS = 6372797.560856;
	
	void OnDestroy()
	{
		// Releases the template's state before stopping the location service.
		base.OnDestroy();
		StopGps();
	}
	
	void Start()
	{ 		
		 // The starting value is the negated eye height, so calibration offsets cancel it out (see
		 // the calibration branches in Update).
		 m_f_CurrentGPSAltitude = -m_f_DefaultGPSAltitude;
	}
	
	void OnEnable()
	{
		if(m_b_AutoStart)
		{
			StartGPS();
		}
		m_f_CurrentGPSAltitude = -m_f_DefaultGPSAltitude;
		// Seeds both repeat timers full, so the first distance or accuracy warning can appear at
		// once.
		m_f_WarningRepeatDeltaTimeDistance = m_f_WarningRepeatTime;
		m_f_WarningRepeatDeltaTimeAccuracy = m_f_WarningRepeatTime;
	}
	
	void OnDisable()
	{
		StopGps();
	}
	
	void Update()
	{
		if (m_T_GPSTarget != null)
		{
			// Restarts the service when positioning is wanted but no start is pending. For
			// example, EnableGPSPositionning after StopGps makes the next Update call StartGPS.
			if(!m_b_GPSStarted && m_b_GPSShouldBeUsed)
			{
				StartGPS();
			}
			
			// m_b_AllowGPSUpdate is only set by OnGPSStarted, so this branch waits for a
			// successful start even if the status is already Running.
			if (m_b_AllowGPSUpdate && Input.location.status == LocationServiceStatus.Running)
			{
				// While positioning is disabled, m_V3_Position keeps its last value, such as one
				// set by SetGPSPositionFromGPSCoords. The ground snapping below still applies to
				// it.
				if(m_b_GPSShouldBeUsed)
				{
					LocationInfo loc =  Input.location.lastData;
					
					
					m_V3_Position = GPS2Scene(new Vector2(loc.latitude, loc.longitude), loc.altitude);
					
					if (!m_b_UseGPSAltitude)					
					{
						// Puts the point at eye height so the downward ray below starts above the
						// ground near the reference.
						m_V3_Position.y = m_f_DefaultGPSAltitude;
					}
					
					
					ShowDistanceWarning();
					ShowAccuracyWarning(loc);
				}
				
				if (!m_b_UseGPSAltitude)
				{
					RaycastHit hit;
					// Casts along the target's down axis, up to 10000 units, from the computed
					// position.
					bool noHit = !Physics.Raycast(m_V3_Position, -m_T_GPSTarget.up, out hit, 10000);
					
					m_V3_LastValidPosition = m_V3_Position;
					
					// With no ground below and a height under 100, the point falls back to plain
					// eye height above scene zero.
					if (!m_b_CalibrateGPSAltitude && noHit && m_V3_Position.y < 100)
					{
						m_V3_Position = m_V3_LastValidPosition;
						m_V3_Position.y = m_f_DefaultGPSAltitude;
					}
					else if (!m_b_CalibrateGPSAltitude)
					{
						// When ground is hit, the point becomes the hit point raised by the eye
						// height. Example: ground at y 0.4 with a height of 1.65 gives y 2.05.
						if ((m_V3_Position.y - hit.point.y) != m_f_DefaultGPSAltitude)
						{
							m_V3_Position = hit.point;
							if(!m_b_CalibrateGPSAltitude)
							{
								m_V3_Position += new Vector3(0, m_f_DefaultGPSAltitude, 0);
							}
							m_V3_LastValidPosition = m_V3_Position;
						}
					}
					
				}
				
				// Repeat timers advance only on frames where GPS updates are allowed and the
				// service runs.
				m_f_WarningRepeatDeltaTimeDistance += Time.deltaTime;
				m_f_WarningRepeatDeltaTimeAccuracy += Time.deltaTime;
				
			}
			else
			{
				// Without a usable fix the target sits over the origin. With calibration on, the
				// default -1.65 offset cancels and the target lands exactly at the origin.
				m_V3_Position = new Vector3(0, m_f_CurrentGPSAltitude, 0);
			}
			
			
			if (m_b_UseLocalDisplacement)
			{
				if(m_b_CalibrateGPSAltitude)
				{
					// Subtracting m_f_CurrentGPSAltitude raises the point by the eye height at its
					// default value (-1.65 gives +1.65). SetGPSHeight changes this shift.
					m_T_GPSTarget.localPosition = m_V3_Position + new Vector3(0, -m_f_CurrentGPSAltitude, 0);
				}
				else
				{
					m_T_GPSTarget.localPosition = m_V3_Position;
				}
			}
			
			else
			{
				if(m_b_CalibrateGPSAltitude)
				{
					// In world mode, calibration drops the computed height entirely, so y ends up
					// as just -m_f_CurrentGPSAltitude.
					m_V3_Position.y = 0;		
				
					m_T_GPSTarget.position = m_V3_Position + new Vector3(0, -m_f_CurrentGPSAltitude, 0);
				}
				else
				{
					m_T_GPSTarget.position = m_V3_Position;
				}
			}
		}
	}
	
	public LocationInfo GpsCurrentLocation
	{	
		get{ return Input.location.lastData; }
	}
	
	public LocationServiceStatus GpsState
	{
		get{ return Input.location.status; }
	}
	
	private void ShowDistanceWarning()
	{
		// Any open window blocks this warning, not only id 100.
		if(MyGuiWindowManager.instance.isAnyWindowVisible())
		{
			return;
		}
		
		// Distance is m_V3_Position.magnitude, measured from the scene origin and including its
		// height. The warning is shown at most once per m_f_WarningRepeatTime seconds.
		if (m_b_ShowDistanceWarning && m_V3_Position.magnitude > m_f_WarningDistance && m_f_WarningRepeatDeltaTimeDistance >= m_f_WarningRepeatTime && !MyGuiWindowManager.instance.isWindowVisible(100))
		{
			MyGuiWindowManager.instance.createMessageWindow(100, messageWindowSize, windowWarningTitle.text, distanceWarningMessage.text, MyGuiWindowManager.WindowType.okBtn);				
			m_f_WarningRepeatDeltaTimeDistance = 0;
		}
	}
	
	private void ShowAccuracyWarning(LocationInfo p_C_Info)
	{
		if(MyGuiWindowManager.instance.isAnyWindowVisible())
		{
			return;
		}
				
		if (m_b_ShowAccuracyWarning)
			{
			// Accuracy values are radii in meters, so a value above either limit means a weaker
			// fix than allowed.
			if (p_C_Info.horizontalAccuracy > m_f_MinHAccuracy || p_C_Info.verticalAccuracy > m_f_MinVAccuracy)
			{
				if (m_f_WarningRepeatDeltaTimeAccuracy >= m_f_WarningRepeatTime && !MyGuiWindowManager.instance.isWindowVisible(100))
				{					
					MyGuiWindowManager.instance.createMessageWindow(100, messageWindowSize, windowWarningTitle.text, signalWarningMessage.text, MyGuiWindowManager.WindowType.okBtn);			
					
					m_f_WarningRepeatDeltaTimeAccuracy = 0;
				}
			}
		}
	}
/*  	START GPS
*/
	public void StartGPS()
	{
		// The flag is set before the coroutine runs, so Update will not call StartGPS again while
		// startup is still waiting.
		m_b_GPSStarted = true;
		StartCoroutine(StartGPSCoroutine(OnGPSStarted));
	}
	
	private void OnGPSStarted()
	{
		// In demo mode, the first fix after a start becomes the reference coordinate, only once
		// until SetDemoMode arms it again. The user's starting spot then maps onto
		// m_V3_SceneMainCoord.
		if(m_b_DemoMode && m_b_ModelLoc)
		{
			LocationInfo loc =  Input.location.lastData;
			
			SetModelReferenceFromUserLocation(loc.latitude, loc.longitude);
			m_b_ModelLoc = false;
		}
		
		m_b_GPSStarted = true;
		// Turning on both use and update flags here is what lets Update start reading fixes.
		m_b_GPSShouldBeUsed = true;
		m_b_AllowGPSUpdate = true;
	}
	
	public IEnumerator StartGPSCoroutine(Action OnSuccess)
	{
		// Start service before querying location
        Input.location.Start(m_f_DesiredAccuracyInMeters, m_f_UpdateDistanceInMeters);
        // Wait until service initializes
		
        while (Input.location.status == LocationServiceStatus.Initializing)
		{
			// While it waits, the initialization message is shown each time the counter reaches
			// m_f_WarningRepeatTime and no window 100 is open.
			if (m_f_WarningRepeatDeltaTimeInitialization >= m_f_WarningRepeatTime && !MyGuiWindowManager.instance.isWindowVisible(100))
			{
				MyGuiWindowManager.instance.createMessageWindow(100, messageWindowSize, windowWarningTitle.text, initializationMessage.text, MyGuiWindowManager.WindowType.okBtn);
				m_f_WarningRepeatDeltaTimeInitialization = 0;
			}
			
            yield return new WaitForSeconds(1);
			// Adds one per one-second wait, so the counter is measured in seconds.
			m_f_WarningRepeatDeltaTimeInitialization += 1;
		}
		
        // Connection has failed
        if (Input.location.status == LocationServiceStatus.Failed || Input.location.status == LocationServiceStatus.Stopped || Input.location.isEnabledByUser == false)
		{
			// The error replaces any window 100, and OnSuccess is not called, so the flags stay
			// off and Update keeps the target at the fallback position.
			MyGuiWindowManager.instance.removeWindow(100);	
			MyGuiWindowManager.instance.createMessageWindow(100, messageWindowSize, windowErrorTitle.text, serviceErrorMessage.text, MyGuiWindowManager.WindowType.okBtn);
           print("User denied access to device location");
        }
        // Access granted and location value could be retrieved
		else if(OnSuccess != null)
		{
			// Runs only when the status is neither Failed nor Stopped and the user allows location
			// access.
			OnSuccess();
		}
		
		Debug.Log("Gps start coroutine done : " + Input.location.status);
	}
	
	public void StopGps()
	{
		// All three flags are cleared, so Update does not restart the service until something sets
		// m_b_GPSShouldBeUsed again.
		m_b_GPSStarted = false;
		m_b_GPSShouldBeUsed = false;
		m_b_AllowGPSUpdate = false;
		Input.location.Stop();
	}
	
	public void DisableGPSPositionning()
	{
		// Fixes stop moving the target, but the service keeps running and Update still applies
		// ground snapping to the last position.
		m_b_GPSShouldBeUsed = false;
	}
	
	public void EnableGPSPositionning()
	{
		m_b_GPSShouldBeUsed = true;
	}
	
/*******************************************************************************************************************************************************
 *                                                           UTILITY METHODS                                                                          *
 *******************************************************************************************************************************************************/
	
	public void CalibrateGPSAltitude(bool p_b_Enabled)
	{
		// Takes effect on the next Update, which then skips ground snapping.
		m_b_CalibrateGPSAltitude = p_b_Enabled;
	}
	
	public void ResetGPSAltitude()
	{
		m_b_CalibrateGPSAltitude = false;
		// Restores the negated eye height, so calibration offsets go back to cancelling the
		// default height.
		m_f_CurrentGPSAltitude = -m_f_DefaultGPSAltitude;
	}
	
	public void SetGPSHeight(float p_value)
	{
		Debug.Log("GPS height is set : " + p_value);	
		// This value is the y offset that calibration subtracts, and it is also the fallback
		// height when no fix is available.
		m_f_CurrentGPSAltitude = p_value;
	}
	
	public static double Haversine_Meters(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2)
	{
		// Inputs are in radians. The result is the great-circle distance on a sphere of
		// EARTH_RADIUS_IN_METERS.
		double l_d_DeltaLong = p_d_Long2 - p_d_Long1;
    	double l_d_DeltaLat = p_d_Lat2 - p_d_Lat1;		
       
		double sinDeltaLat = Math.Sin(l_d_DeltaLat / 2);
        double sinDeltaLong = Math.Sin(l_d_DeltaLong / 2);		
        double gamma = sinDeltaLat * sinDeltaLat + Math.Cos(p_d_Lat1) * Math.Cos(p_d_Lat2) * sinDeltaLong * sinDeltaLong;
		
        // Example: points 0.001 rad apart in latitude on one meridian give gamma about 2.5e-7, c
        // about 0.001, and d about 6373 m.
        double c = 2 * Math.Atan2(Math.Sqrt(gamma), Math.Sqrt(1 - gamma));
        double d = EARTH_RADIUS_IN_METERS * c;
 
        return d;
	}
	
	public static double CourseFromAToB(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2)
	{
		double bearing = 0;
		
		// Near a pole, longitude no longer defines a direction, so a fixed bearing is returned: pi
		// from the north side, 2pi from the south side.
		if (Math.Cos(p_d_Lat1) < 0.00001) // Special case of pole point
        {
            if (p_d_Lat1 > 0)
               bearing = Math.PI;
            else // Going south
               bearing = 2 * Math.PI;
        }
        else
        {
            // Apply algorithm
             
            double bearingRaw = Math.Atan2(Math.Sin(p_d_Long1 - p_d_Long2) * Math.Cos(p_d_Lat2), Math.Cos(p_d_Lat1) * Math.Sin(p_d_Lat2) - Math.Sin(p_d_Lat1) * Math.Cos(p_d_Lat2) * Math.Cos(p_d_Long1 - p_d_Long2));
            bearing = bearingRaw % (2 * Math.PI);
        }
		
        return bearing;
	}
	
	public Vector3 ComputeSceneCoordsFromHaversine(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2, float p_f_Altitude)
	{
		// Degrees are converted to radians for both helpers. The first point is the reference and
		// the second is the fix.
		double l_f_Distance = Haversine_Meters(p_d_Lat1 * DEG_TO_RAD, p_d_Long1 * DEG_TO_RAD, 
												p_d_Lat2 * DEG_TO_RAD, p_d_Long2 * DEG_TO_RAD);
		
		double l_f_Bearing = CourseFromAToB(p_d_Lat1 * DEG_TO_RAD, p_d_Long1 * DEG_TO_RAD, 
												p_d_Lat2 * DEG_TO_RAD, p_d_Long2 * DEG_TO_RAD);
		
		// CourseFromAToB subtracts longitudes in the order first minus second, which reverses the
		// sign of the sine term. The minus here cancels it, so +x points east and +z north.
		// Example: a fix 100 m due east gives bearing -pi/2, x = main.x + 100 and z ≈ main.z.
		Vector3 l_v3_SceneCoords = new Vector3(
												m_V3_SceneMainCoord.x - (float)(l_f_Distance * Math.Sin(l_f_Bearing)),
												p_f_Altitude,
												m_V3_SceneMainCoord.z + (float)(l_f_Distance * Math.Cos(l_f_Bearing))
											);
		return l_v3_SceneCoords;
	}
	
	private void SetReferencePosition(float latitude, float longitude)
	{
		// x holds latitude and y holds longitude, the order GPS2Scene passes to
		// ComputeSceneCoordsFromHaversine.
		m_V2_GPSMainCoord.x = latitude;
		m_V2_GPSMainCoord.y = longitude;
	}
	
	private void SetGPSPositionFromGPSCoords(string p_s_Parameters)
	{
		// Positioning is switched off first so Update does not overwrite the manual position with
		// the next fix.
		m_b_GPSShouldBeUsed = false;
		
		Vector3 l_V3_parsedPosition;
		bool l_b_parseResult = ParseCoordinatesVectorFromString(p_s_Parameters, out l_V3_parsedPosition, "GPS");
		if(l_b_parseResult)
		{
			// On a parse failure the current position is left unchanged.
			m_V3_Position = l_V3_parsedPosition;
		}
	}
	
	private void SetDemoMode()
	{
		// Arms OnGPSStarted to take the next fix as the reference.
		m_b_ModelLoc = true;
		m_b_DemoMode = true;
	}
	
	private void UnsetDemoMode()
	{
		m_b_ModelLoc = false;
		m_b_DemoMode = false;
	}
	
	
	
	private void SetModelReferenceFromUserLocation(float p_f_Latitude, float p_f_Longitude)
	{
		
		SetReferencePosition(p_f_Latitude, p_f_Longitude);
	}
	
	
	
	private void SetReferencePositionParameters(string p_s_Parameters)
	{
		Vector4 l_V4_parsedPosition;
		// Expects exactly two space-separated numbers: latitude, then longitude.
		bool l_b_parseResult = ParseVectorFromString(p_s_Parameters, out l_V4_parsedPosition, 2, "ReferenceGPSPosition");
		if(l_b_parseResult)
		{
			SetReferencePosition(l_V4_parsedPosition.x, l_V4_parsedPosition.y);
		}
	}
	
	public void SetReferenceHeight(string p_f_HumanHeight)
	{
		// Parses with the invariant culture, so a dot is the decimal separator. float.Parse throws
		// on text it cannot read.
		m_f_DefaultGPSAltitude = float.Parse(p_f_HumanHeight, NumberStyles.Any, CultureInfo.InvariantCulture);
		if(Debug.isDebugBuild)
			Debug.Log("Reference camera height si set to " + m_f_DefaultGPSAltitude);
	}
/*******************************************************************************************************************************************************
*                                                       END UTILITY METHODS                                                                           *
********************************************************************************************************************************************************/

	
	

/*	SIGNAL
*/
	
	
	Vector2 GPS2SIG(Vector2 p_V2_GPS)
	{
		return new Vector2();
	}
	
	
	Vector3 GPS2SIG(Vector2 p_V2_GPS, float p_f_Altitude)
	{
		return new Vector3();
	}
	

/*	SHOW
*/	
	

	Vector2 SIG2Scene(Vector2 p_V2_SIG)
	{
		return new Vector2();
	}


	

	Vector3 SIG2Scene(Vector3 p_v3_SIG)
	{
		return Vector3.zero;
	}
	
/*
 *	GPS to Show
 */
	Vector2 GPS2Scene(Vector2 p_V2_GPS)
	{
		return SIG2Scene(GPS2SIG(p_V2_GPS));
	}
	
	Vector3 GPS2Scene(Vector2 p_V2_GPS, float p_f_Altitude)
	{
		// The reference coordinate is the starting point and the fix is the destination. Altitude
		// passes through unchanged into y.
		return ComputeSceneCoordsFromHaversine(
													m_V2_GPSMainCoord.x,
													m_V2_GPSMainCoord.y,
													p_V2_GPS.x,
													p_V2_GPS.y,
													p_f_Altitude
												);
	}
	
/*******************************************************************************************************************************************************
 *                                                      PARSE METHODS                                                                          *
 *******************************************************************************************************************************************************/
	bool ParseCoordinatesVectorFromString(string positionAsString, out Vector3 parsedPosition, string positionTarget)
	{
		parsedPosition = Vector3.zero;
		
		int l_i_expectedDimensions = 2;
        // Splitting on single spaces means a double or trailing space adds an empty token, which
        // fails the count check or the parse.
        string[] coordAsString = positionAsString.Split(' ');
		
        int l_i_numberOfParsedParameters = coordAsString.Length;
		
		// Exactly two tokens are required, for example "45.5 3.25". Anything else returns false
		// with parsedPosition left at zero.
		if(l_i_numberOfParsedParameters != l_i_expectedDimensions)
			return false;
		
		float[] coordAsfloat= new float[l_i_expectedDimensions];
		for (int i = 0; i < l_i_expectedDimensions; i++)
		{
			try
			{
				coordAsfloat[i] = float.Parse(coordAsString[i], NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return false;
			}
		}
		

		// The parsed latitude and longitude are converted straight to scene coordinates, with y
		// then set to eye height.
		parsedPosition = GPS2Scene(new Vector2(coordAsfloat[0], coordAsfloat[1]), 0);
		parsedPosition.y = m_f_DefaultGPSAltitude;
		return true;
	}

	bool ParseVectorFromString(string vectorAsString, out Vector4 parsedVector, int expectedDimensions, string vectorTarget)
	{
		parsedVector = new Vector4();
		
		string[] coordAsString = vectorAsString.Split(' ');
		
		int l_i_numberOfParsedParameters = coordAsString.Length;
		
		// The token count must match expectedDimensions exactly, and at most four values are
		// supported.
		if(l_i_numberOfParsedParameters != expectedDimensions || expectedDimensions > 4)
			return false;
		
		// The array is sized four so the unused trailing components stay 0. Example: "1.5 2" with
		// two dimensions gives (1.5, 2, 0, 0).
		float[] coordAsfloat = new float[4];
		for (int i = 0; i < expectedDimensions; i++)
		{
			try
			{
				coordAsfloat[i] = float.Parse(coordAsString[i], NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		parsedVector.x = coordAsfloat[0];
		parsedVector.y = coordAsfloat[1];
		parsedVector.z = coordAsfloat[2];
		parsedVector.w = coordAsfloat[3];
		return true;
	}

/*******************************************************************************************************************************************************
 *                                                    END PARSE METHODS                                                                          *
 *******************************************************************************************************************************************************/
}
