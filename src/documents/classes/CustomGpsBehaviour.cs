/*
 * Lets the user hand-tune a GPS start point and a model's yaw while the navigation manager is in
 * GPS mode, and keeps the result in PlayerPrefs. SetGpsMode enters the mode and, if saved values
 * exist, opens a yes/no window with ID 1000 whose answer either restores or resets them. While the
 * menu is open, Update sends the on-screen arrow input to a position, height or yaw editor picked
 * by gpsState. SetGpsDone saves the values, and leaving GPS mode or disabling the component turns
 * the arrows and menu off.
 */
using UnityEngine;

public class CustomGpsBehaviour : MonoBehaviour {
	public NavManager manager;
	public GpsManagerDist gpsManager;
	public Camera camera360;
	public Transform customGpsStartPoint;
	public Transform gpsDummyPoint;
	public Transform arGameObject;
	public MainMenuSimple gpsMenu;
	public ScreenArrowsGui arrows;
	public enum GpsMenuState {none, position, hauteur, rotation };
	private GpsMenuState gpsState = GpsMenuState.none;
	/// <summary>
	/// Largest allowed length of the start point's localPosition vector, in local units, applied by
	/// UpdateCustomPosition.
	/// </summary>
	public float gpsPositionRaduisLimit = 500f;
	/// <summary>
	/// Range for the height edit, which moves either manager.meshHeightOffset or the start point's
	/// local y.
	/// </summary>
	public Limit gpsHauteurLimit = new Limit( -100, 100);
	/// <summary>
	/// Range for the model's yaw in degrees, applied after it is put into the -180..180 form.
	/// </summary>
	public Limit gpsRotationLimit = new Limit( -180, 180);
	public float maxPositionSpeed = 1.0f;
	public float maxHauteurSpeed = 0.5f;
	public float maxRotationSpeed = 10.0f;
	public GUISkin guiSkin;
	public Vector2 guiSize = new Vector2( 30, 200);
	public string labelStyle = "label";
	public string buttonStyle = "button";
	public string sliderStyle = "verticalSlider";
	public bool showDebugInfo;

	public TelletiaUiRect area;

	// Use this for initialization
	void Start () {
		MyGuiWindowManager.instance.onButtonWindowChanged += HandleMyGuiWindowManagerinstanceonButtonWindowChanged;
		// Kept so resetCustomGps can put the mesh height offset back to its value at start.
		initialHeight = manager.meshHeightOffset;
	}

	void OnDisable() {
		resetCustomGps();
	}

	/// <summary>
	/// Handles the answer to the restore window. Only window 1000 is handled, the ID that
	/// displayRestoreWindows opens. If the component was disabled while the window was up,
	/// everything is shut off and the answer is ignored.
	/// </summary>
	void HandleMyGuiWindowManagerinstanceonButtonWindowChanged (object sender, WindowManagerEvent e)
	{
		if( e.windowID == 1000) {
			if( enabled) {
				// Yes loads the saved pose and leaves the menu closed. No resets the pose and
				// opens the menu so the user can place it by hand.
				if( e.buttonState == MyGuiWindowManager.WindowBtnState.Yes) {
					gpsMenu.enabled = true;
					gpsMenu.CloseMenu( false);
					gpsState = GpsMenuState.none;
					gpsMenu.SetAllVerticalFalse();
					ReadPlayerPref();
				}else {
					gpsMenu.enabled = true;
					gpsMenu.OpenMenu( true);
					SetGpsNone();
					gpsMenu.SetAllVerticalFalse();
					resetCustomGps();
				}
				MyGuiWindowManager.instance.removeWindow( 1000);
			}else {
				SetGpsNone();
				arrows.enabled = false;
				gpsMenu.enabled = false;
				enabled = false;
				MyGuiWindowManager.instance.removeWindow( 1000);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Once the manager leaves GPS mode, this component turns itself, the arrows and the menu
		// off, so Update stops running until SetGpsMode enables it again.
		if( manager.State != NavManager.NavState.gpsMode) {
			SetGpsNone();
			arrows.enabled = false;
			gpsMenu.enabled = false;
			enabled = false;
			return;
		}

		if( gpsMenu.IsOpened()) {
			if( gpsState == GpsMenuState.position) {
				UpdateCustomPosition();
			}else if( gpsState == GpsMenuState.hauteur) {
				UpdateCustomHauteur();
			}else if( gpsState == GpsMenuState.rotation) {
				UpdateCustomRotation();
			}
		}
	}

	void OnGUI() {
		if( showDebugInfo) {
			if(uiManager != null)uiManager.setUiMatrix();

			GUILayout.BeginArea( area.uiRect);

			GUILayout.BeginVertical( GUI.skin.box );

			GUILayout.Label( "Model CustomRotation : " + arGameObject.localRotation.y.ToString( "G5" ));

			GUILayout.Label( "gpsStartPoint Global Pos : " + customGpsStartPoint.position.ToString( "G5" ));
			GUILayout.Label( "gpsStartPoint Local Pos : " + customGpsStartPoint.localPosition.ToString( "G5" ));
			GUILayout.Label( "gpsStartPoint Global Euler Rot : " + customGpsStartPoint.rotation.eulerAngles.ToString( "G5" ));
			GUILayout.Label( "gpsStartPoint Local Euler Rot : " + customGpsStartPoint.localRotation.eulerAngles.ToString( "G5" ));
			GUILayout.Label( "gpsDummyPoint Global Pos : " + gpsDummyPoint.position.ToString( "G5" ));
			GUILayout.Label( "gpsDummyPoint Local Pos : " + gpsDummyPoint.localPosition.ToString( "G5" ));
			GUILayout.Label( "Position From Model : " + arGameObject.InverseTransformPoint( gpsDummyPoint.position ).ToString( "G5" ));
			GUILayout.Label( "Distance From Model : " + arGameObject.InverseTransformPoint( gpsDummyPoint.position ).magnitude.ToString( "G5" ));


			GUILayout.EndVertical();

			GUILayout.EndArea();
		}
	}

	#region Gps Methodes
	public void SetGpsMode() {
		enabled = true;

		Debug.Log("Set Gps Mode");
		if( gpsMenu != null) {
			// Only the X and Y position keys are checked. Any other key that is missing reads back
			// as PlayerPrefs' default of 0.
			manager.SetGpsMode();
			if( hasPlayerPref()) {
				Debug.Log("Find Player Pref");
				displayRestoreWindows();
			}else {
				gpsMenu.enabled = true;
				gpsMenu.CloseMenu( false);
				gpsState = GpsMenuState.none;
				gpsMenu.SetAllVerticalFalse();
				gpsMenu.SetAllHorizontalFalse();
				resetCustomGps();
			}
		}
	}

	public void SetGpsPositionMode() {
		gpsState = GpsMenuState.position;
		arrows.enabled = true;
		arrows.setAllArrows( true);
	}

	public void SetGpsHauteurMode() {
		gpsState = GpsMenuState.hauteur;
		arrows.enabled = true;
		arrows.setAllArrows( true);
		// Height only reads Axis.y, so only up and down stay visible.
		arrows.setArrow( ScreenArrowsGui.ScreenArrows.left, false);
		arrows.setArrow( ScreenArrowsGui.ScreenArrows.right, false);
	}

	public void SetGpsRotationMode() {
		gpsState = GpsMenuState.rotation;
		arrows.enabled = true;
		arrows.setAllArrows( true);
		// Rotation only reads Axis.x, so only left and right stay visible.
		arrows.setArrow( ScreenArrowsGui.ScreenArrows.up, false);
		arrows.setArrow( ScreenArrowsGui.ScreenArrows.down, false);
	}

	public void SetGpsDone() {
		gpsState = GpsMenuState.none;
		arrows.enabled = false;
		// Saved before the menu closes, so the pose the user just set is the one offered for
		// restore next time.
		WritePlayerPref();
		gpsMenu.CloseMenu( true);
		gpsMenu.SetAllVerticalFalse();
		gpsMenu.SetAllHorizontalFalse();
	}

	public void SetGpsNone() {
		gpsState = GpsMenuState.none;
		arrows.enabled = false;
		gpsMenu.SetAllVerticalFalse();
		gpsMenu.SetAllHorizontalFalse();
	}
	#endregion

	#region PlayerPref
	private void WritePlayerPref() {
		PlayerPrefs.SetFloat( "Custom_gpsQuaternionX", customGpsStartPoint.localRotation.x);
		PlayerPrefs.SetFloat( "Custom_gpsQuaternionY", customGpsStartPoint.localRotation.y);
		PlayerPrefs.SetFloat( "Custom_gpsQuaternionZ", customGpsStartPoint.localRotation.z);
		PlayerPrefs.SetFloat( "Custom_gpsQuaternionW", customGpsStartPoint.localRotation.w);
		PlayerPrefs.SetFloat( "Custom_gpsPositionX", customGpsStartPoint.localPosition.x);
		// When GPS height follows the collision mesh, the height that counts is meshHeightOffset,
		// not the start point's local y, so that is what gets stored under the Y key.
		if( manager.clampGpsToCollisionMesh) {
			PlayerPrefs.SetFloat( "Custom_gpsPositionY", manager.meshHeightOffset);
		}else {
			PlayerPrefs.SetFloat( "Custom_gpsPositionY", customGpsStartPoint.localPosition.y);
		}
		PlayerPrefs.SetFloat( "Custom_gpsPositionZ", customGpsStartPoint.localPosition.z);
		PlayerPrefs.SetFloat( "Custom_gpsCustomRotation", arGameObject.localRotation.eulerAngles.y);
	}
	private bool hasPlayerPref() {
		if( PlayerPrefs.HasKey( "Custom_gpsPositionX") && PlayerPrefs.HasKey( "Custom_gpsPositionY")) {
			return true;
		}
		return false;
	}


	private bool ReadPlayerPref() {
		if( !hasPlayerPref())return false;

		customGpsStartPoint.localRotation = new Quaternion( PlayerPrefs.GetFloat( "Custom_gpsQuaternionX"),
		                                                    PlayerPrefs.GetFloat( "Custom_gpsQuaternionY"),
		                                                    PlayerPrefs.GetFloat( "Custom_gpsQuaternionZ"),
		                                                    PlayerPrefs.GetFloat( "Custom_gpsQuaternionW"));
		customGpsStartPoint.localPosition = new Vector3( PlayerPrefs.GetFloat( "Custom_gpsPositionX"),
		                                                 PlayerPrefs.GetFloat( "Custom_gpsPositionY"),
		                                                 PlayerPrefs.GetFloat( "Custom_gpsPositionZ"));
		// The Y key holds meshHeightOffset in this mode (see WritePlayerPref), so it is sent back
		// to the manager as well as into localPosition.
		if( manager.clampGpsToCollisionMesh) {
			manager.meshHeightOffset = customGpsStartPoint.localPosition.y;
		}
		arGameObject.localRotation = Quaternion.Euler( 0f, PlayerPrefs.GetFloat( "Custom_gpsCustomRotation"), 0f);
		return true;
	}
	#endregion

	#region Windows
	private void displayRestoreWindows() {

		// Any window already open with ID 1000 is removed first, so a repeat call leaves only one
		// restore window.
		MyGuiWindowManager.instance.removeWindow( 1000);
		MyGuiWindowManager.instance.createMessageWindow( 1000, windowSize, windowTitle.text,  restoreSettingMsg.text, MyGuiWindowManager.WindowType.YesNoBtn);
	}
	public Vector2 windowSize = new Vector2( 450f, 150f);
	public TextAsset windowTitle;
	public TextAsset restoreSettingMsg;
	#endregion

	#region Update Position
	private void UpdateCustomPosition() {
		// Arrow input is scaled by speed and frame time, so the movement rate is maxPositionSpeed
		// units per second at full input.
		Vector2 hozAxis = arrows.Axis * maxPositionSpeed * Time.deltaTime;

		Vector3 DeltaPos = camera360.transform.TransformDirection( hozAxis.x, 0f, hozAxis.y);
		// Takes out the world-up part of the camera-relative step, so looking down or up still
		// moves the point only horizontally.
		Vector3 DeltaHozPos = DeltaPos - Vector3.Dot (Vector3.up, DeltaPos) * Vector3.up;

		customGpsStartPoint.position += DeltaHozPos;
		// The clamp uses the full local vector, height included. For example, with a limit of 500,
		// (400, 0, 400) has length about 565.7 and is scaled to about (353.6, 0, 353.6).
		customGpsStartPoint.localPosition = Vector3.ClampMagnitude( customGpsStartPoint.localPosition, gpsPositionRaduisLimit);
	}

	private void UpdateCustomHauteur() {
		float deltaHauteur = arrows.Axis.y * maxHauteurSpeed * Time.deltaTime;

		if( manager.clampGpsToCollisionMesh) {
			manager.meshHeightOffset = gpsHauteurLimit.Clamp( manager.meshHeightOffset + deltaHauteur);
		}else {
			Vector3 pos = customGpsStartPoint.localPosition;
			pos.y = gpsHauteurLimit.Clamp( pos.y + deltaHauteur);
			customGpsStartPoint.localPosition = pos;
		}
	}

	private void UpdateCustomRotation() {
		// Turns eulerAngles.y, which is in 0..360, into -180..180 so the limit applies around
		// zero. For example, 350 becomes (530 % 360) - 180 = -10.
		float rotation = (arGameObject.localRotation.eulerAngles.y + 180f) % 360f - 180f;
		rotation = gpsRotationLimit.Clamp( rotation + arrows.Axis.x * maxRotationSpeed * Time.deltaTime);
		arGameObject.localRotation = Quaternion.Euler( 0f, rotation, 0f);
	}
	#endregion

	/// <summary>
	/// Puts the start point, mesh height and model yaw back to their initial values. It then runs
	/// each update path once so their clamps apply to the reset pose. Nothing happens if either
	/// transform is unassigned.
	/// </summary>
	public void resetCustomGps() {
		if( customGpsStartPoint != null && arGameObject != null){
			customGpsStartPoint.localPosition = Vector3.zero;
			customGpsStartPoint.localRotation = Quaternion.identity;
			manager.meshHeightOffset = initialHeight;
			arGameObject.localRotation = Quaternion.identity;

			UpdateCustomPosition();
			UpdateCustomHauteur();
			UpdateCustomRotation();
		}
	}
	private float initialHeight;

	public TelletiaUiManager uiManager;
}
