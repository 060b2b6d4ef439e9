/*
 * Drives this transform's local rotation from the device orientation sensors every frame. With a
 * gyroscope, the remapped attitude is multiplied by a correction quaternion. In RAW_MAGNETOMETER
 * mode that correction eases toward a heading built from the compass vector and gravity whenever a
 * new compass sample arrives; in NONE mode it is identity. Without a gyroscope, angles from
 * androidImu are smoothed by ProcessFilter instead. Compass power follows the mode through
 * GyroCorrectionChanged, OnEnable and OnDisable switch the sensors only when autoDisable is set,
 * and OnGUI can show the values and change the mode at runtime.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Interactions/Inertial Mouvement Unit")]
public class InertialMouvementUnit : MonoBehaviour {
	public enum gyroCorrectionType{
            NONE,
            RAW_MAGNETOMETER
    };
    
    public bool invertRotation;
	public bool showDebugInfo;
	public Transform debugArrow;
    public bool autoDisable;
    
    private Vector3 rawMagnetometer;
    private float magHeading;
    private float magTrueHeading;
    private double lastCompassUpdateTime;
    
    /// <summary>
    /// currentHeading is the rotation taken from the last compass sample. gyroTargetCorrection is
    /// the correction that would align the attitude with that heading at the sample time, and
    /// gyroCorrection is the value actually applied, which Update eases toward the target.
    /// </summary>
    private Quaternion currentHeading = Quaternion.identity;
	private Quaternion gyroTargetCorrection = Quaternion.identity;
	private Quaternion gyroCorrection = Quaternion.identity;
    
	public gyroCorrectionType gCorrection = gyroCorrectionType.RAW_MAGNETOMETER;
	
	
	public AndroidOrientationSensor androidImu;
	
	// Use this for initialization
	void Start () {
		Debug.LogWarning("This script is only for Unity 4.0.x version please check what you are doing");
        if(Input.gyro != null){
            Input.gyro.enabled = true;
            GyroCorrectionChanged();
            Debug.Log("Gyro Activated");
        }
	}
    
	/// <summary>
	/// Re-enables the gyro and compass on activation only when autoDisable is set; Start enables
	/// them in every case.
	/// </summary>
	void OnEnable() {
        if (autoDisable == false) {
            return;
        }

        if(Input.gyro != null){
            Input.gyro.enabled = true;
            Input.gyro.updateInterval = 0.02f;
            GyroCorrectionChanged();
            Debug.Log("Gyro Activated");
        }
    }
    
	/// <summary>
	/// Turns the sensors off only when autoDisable is set; otherwise they stay on while this
	/// component is inactive.
	/// </summary>
	void OnDisable() {
        if (autoDisable == false) {
            return;
        }

        if (Input.gyro != null){
            Input.gyro.enabled = false;
            DisableCorrectionChanged();
            Debug.Log("Gyro Deactivated");
        }
    }

    /// <summary>
    /// Turns the compass off first so that NONE leaves it disabled, then turns it back on for any
    /// other mode. If Input.compass is null, the mode is forced to NONE.
    /// </summary>
    public void GyroCorrectionChanged(){
        DisableCorrectionChanged();
        if(gCorrection != gyroCorrectionType.NONE){
		 	if(Input.compass != null) {
				Input.compass.enabled = true;
			}
			else{
				gCorrection = gyroCorrectionType.NONE;
			}
		}
    }

    public void DisableCorrectionChanged(){
        if (Input.compass != null) {
			Input.compass.enabled = false;
		}
    }
    
    
	// Update is called once per frame
	void Update () {
		if (SystemInfo.supportsGyroscope) {
            float screenZOffset = 0;
            switch (Screen.orientation) {
                case ScreenOrientation.PortraitUpsideDown:
                        screenZOffset = 0;
                    break;
                case ScreenOrientation.LandscapeLeft:
                        screenZOffset = 90;
                    break;
                case ScreenOrientation.LandscapeRight:
                        screenZOffset = 270;
                    break;
                case ScreenOrientation.Portrait:
                        screenZOffset = 180;
                    break;
            }
            
            // Wraps the gyro attitude in fixed rotations on both sides to change the frame it is
            // expressed in before it is applied to the transform.
            Quaternion phoneAttitude = Quaternion.Euler (90, 0, 180) * Input.gyro.attitude * Quaternion.Euler (0, 0, 180);

            // The target is recomputed only when the compass timestamp advances. Between samples,
            // the applied correction keeps easing toward the last target.
            if (lastCompassUpdateTime < Input.compass.timestamp) {
                lastCompassUpdateTime = Input.compass.timestamp;
                
                gravity = Input.gyro.gravity.normalized;
                Vector3 compassNorthAxis = rawMagnetometerCompensated;
                
                // Removes the gravity component from the north vector; because gravity is unit
                // length, the dot product is exactly that component. This leaves north in the
                // horizontal plane for LookRotation, which uses -gravity as up.
                Vector3 compassNorthAxisProjectedOnGravity = (compassNorthAxis - Vector3.Dot(gravity, compassNorthAxis) * gravity);
                currentHeading = Quaternion.Euler (180, 180, 0) *  Quaternion.Inverse(Quaternion.LookRotation(compassNorthAxisProjectedOnGravity, -gravity))  * Quaternion.Euler (0, 0, 180);
                
                Quaternion headCorrectionTarget = Quaternion.identity;
                switch(gCorrection){
                    case gyroCorrectionType.NONE : 
                        headCorrectionTarget = Quaternion.identity; 
                        break;
                    case gyroCorrectionType.RAW_MAGNETOMETER : 
                        headCorrectionTarget = currentHeading; 
                        break;
                }

                // Chosen so that gyroTargetCorrection * phoneAttitude equals the heading at the
                // sample time. With NONE, this is just the inverse of the attitude.
                gyroTargetCorrection = headCorrectionTarget * Quaternion.Inverse(phoneAttitude);
            }

            // With the defaults, a 60° gap exceeds maxAngleCorrection (45) and snaps at once. A
            // 10° gap instead closes by 3% per frame through Slerp, leaving about 9.7° after one
            // frame.
            if (Quaternion.Angle(gyroCorrection, gyroTargetCorrection) > maxAngleCorrection) {
                gyroCorrection = gyroTargetCorrection;
            }
            else {
                gyroCorrection = Quaternion.Slerp(gyroCorrection, gyroTargetCorrection, correctionSpeed);
            }
			
			// NONE overrides the eased value, so the remapped attitude is applied uncorrected.
			if(gCorrection == gyroCorrectionType.NONE){
			    gyroCorrection = Quaternion.identity;
			}
			
			if(debugArrow != null){
				debugArrow.rotation = gyroTargetCorrection;
			}
			
			if(invertRotation){
            	transform.localRotation = Quaternion.Inverse(gyroCorrection * phoneAttitude);
			}else{
				transform.localRotation = gyroCorrection * phoneAttitude;
			}
            
        }else if(androidImu != null){
            Vector3 angles = new Vector3();
            // The rotation changes only when getOrientation returns true; otherwise the previous
            // rotation stays.
            if(androidImu.getOrientation(ref angles)){
                Quaternion phoneAttitude = Quaternion.Euler (angles) * Quaternion.Euler (90, 0, 0);
                if(invertRotation){
					transform.localRotation = Quaternion.Inverse(ProcessFilter(phoneAttitude));
				}else{
					transform.localRotation = ProcessFilter(phoneAttitude);
				}
            }
        }
        // Cached only for the OnGUI display.
        if(Input.compass != null){
            rawMagnetometer = Input.compass.rawVector;
            magHeading = Input.compass.magneticHeading;
        }
	}
    
    /// <summary>
    /// On Android, swaps and negates the raw compass axes according to the screen orientation. It
    /// uses one mapping when the diagonal from GetScreenSize exceeds 6 inches and another mapping
    /// otherwise. For example, Portrait on a 5-inch screen maps (x, y, z) to (-x, -y, -z). Other
    /// platforms, and orientations not listed, get the raw vector unchanged.
    /// </summary>
    Vector3 rawMagnetometerCompensated{
        get{
            if(Application.platform == RuntimePlatform.Android){
                if(GetScreenSize() > 6){
                    if (Screen.orientation == ScreenOrientation.PortraitUpsideDown) {    
                        return new Vector3(Input.compass.rawVector.y, -Input.compass.rawVector.x, -Input.compass.rawVector.z);
                    }else if (Screen.orientation == ScreenOrientation.Portrait) {
                        return new Vector3(-Input.compass.rawVector.y, Input.compass.rawVector.x, -Input.compass.rawVector.z);
                    }else if (Screen.orientation == ScreenOrientation.LandscapeRight) {
                        return new Vector3(Input.compass.rawVector.x, -Input.compass.rawVector.y, -Input.compass.rawVector.z);
                    }else if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
                        return new Vector3(-Input.compass.rawVector.x, -Input.compass.rawVector.y, -Input.compass.rawVector.z);
                    }
                }else{
                    if (Screen.orientation == ScreenOrientation.LandscapeLeft) {    
                        return new Vector3(Input.compass.rawVector.y, -Input.compass.rawVector.x, -Input.compass.rawVector.z);
                    }else if (Screen.orientation == ScreenOrientation.LandscapeRight) {
                        return new Vector3(-Input.compass.rawVector.y, Input.compass.rawVector.x, -Input.compass.rawVector.z);
                    }else if (Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
                        return new Vector3(Input.compass.rawVector.x, -Input.compass.rawVector.y, -Input.compass.rawVector.z);
                    }else if (Screen.orientation == ScreenOrientation.Portrait) {
                        return new Vector3(-Input.compass.rawVector.x, -Input.compass.rawVector.y, -Input.compass.rawVector.z);
                    }
                }
            }
            return Input.compass.rawVector;
        }
    }
    
    /// <summary>
    /// filteredAngleError and old_Output carry ProcessFilter's state from frame to frame.
    /// maxAngleCorrection is in degrees, as Quaternion.Angle returns, and correctionSpeed is the
    /// Slerp fraction applied on each Update.
    /// </summary>
    float filteredAngleError;
    public float maxAngleCorrection = 45.0f;
    public float correctionSpeed = 0.03f;
    
    Quaternion old_Output = Quaternion.identity;
    
    /// <summary>
    /// The angle between the input and the last output is low-pass filtered with weight Kiir1, and
    /// the step toward the input is (filtered error / Ka)^Ko. With the defaults, an error rising
    /// from 0 to 10° gives a filtered 5° and a ratio of (5/15)^2 ≈ 0.11, so the output moves 11% of
    /// the way. A filtered error of 15° or more gives a ratio of at least 1, which Slerp clamps, so
    /// the output jumps to the input and small jitter barely moves it.
    /// </summary>
    Quaternion ProcessFilter(Quaternion inputRot, float Kiir1, float Ka, float Ko)
    {
        //////////////////
        // Output
        
        // Compute rotation difference
        float angleDiff = Quaternion.Angle(inputRot, old_Output);	// degree error
        
        // Filter angle error
        filteredAngleError = (Kiir1 * angleDiff + (1 - Kiir1) * filteredAngleError);
        
        // Angle rejection ratio
        float tmpRatio = Mathf.Pow(filteredAngleError / Ka, Ko);
        
        // Rotation interpolation
        old_Output = Quaternion.Slerp(old_Output, inputRot, tmpRatio);
        
        return old_Output;
    }
    
    Quaternion ProcessFilter(Quaternion inputRot)
    {
        return ProcessFilter(inputRot, 0.5f, 15f, 2.0f);
    }
    
    void OnGUI() {
		if(showDebugInfo){
		    GUILayout.BeginArea(new Rect(0,0,500,600));
		    GUILayout.BeginVertical();
                GUILayout.Label("Screen Dpi : " +Screen.dpi + " Resolution :" + Screen.width +"," + Screen.height + " Size :" + GetScreenSize());
	            if (!SystemInfo.supportsGyroscope) {
	                GUILayout.Label("No Gyro Available");
	            }
                GUILayout.Label("Rotation : " + transform.rotation.eulerAngles);
                GUILayout.Label("Compass : " + rawMagnetometer);
                GUILayout.Label("Gravity : " + gravity);
                GUILayout.Label("Current Heading : " + currentHeading.eulerAngles);
                GUILayout.Label("Heading : " + magHeading);
                GUILayout.Label("true Heading : " + magTrueHeading);
                GUILayout.Label("Gyro Target Correction :" + gyroTargetCorrection.eulerAngles);
                GUILayout.Label("Gyro Correction :" + gyroCorrection.eulerAngles);
                GUILayout.Space(30);
                GUILayout.Label("Current Mode :" + gCorrection);
                // Each button changes the mode and calls GyroCorrectionChanged so that compass
                // power matches the new mode.
                if(GUILayout.Button("None")){
					gCorrection = gyroCorrectionType.NONE;
					GyroCorrectionChanged();
				}
                if(GUILayout.Button("Raw Mag")){
					gCorrection = gyroCorrectionType.RAW_MAGNETOMETER;
					GyroCorrectionChanged();
				}
            GUILayout.EndVertical();
	        GUILayout.EndArea();
		}
	}
    
    Vector3 gravity;
    
    /// <summary>
    /// Screen diagonal in inches. For example, 1920x1080 at 320 dpi gives about 2203/320 ≈ 6.9,
    /// which takes the larger-screen mapping. A dpi of 0 yields infinity, which takes that mapping
    /// too.
    /// </summary>
    float GetScreenSize(){
        return new Vector2(Screen.width, Screen.height).magnitude / Screen.dpi;
    }
}
