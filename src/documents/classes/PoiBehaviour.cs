/*
 * Switches into a 360° view of a target and back, placing clickable marker objects around it.
 * ShowPoi moves and turns on camera360, can hide the main camera, sends messageOn, masks a menu,
 * can start loading textures from Resources, creates the markers and turns on the control buttons.
 * HidePoi undoes each step, destroys the markers and can clear the textures again. A static flag
 * makes any texture load wait until an unload running on any instance has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoiBehaviour : MonoBehaviour {
	enum poiState { on, off };

	public GUISkin skin;
	public int depth = 0;

	public string useStyle = "Button";
	public Camera camera360;
	public Transform target;
	public float rotationOffset = 0f;
	public GameObject defaultPastille;
	public MainMenuSimple overideMainMenu = null;
	public bool useResourceLoad;
	public string resourcePath = string.Empty;
	public bool disableMainCamera;
	public Camera currentCamera;
	public bool ShowHideButton;
	public GUIContent buttonContent = new GUIContent();
	public SendMessageObject messageOn;
	public SendMessageObject messageOff;
	public Vector2 areaSize = new Vector2( 100, 100);

	public BasicMenuButton[] controlButtons;

	public PastilleItem[] pastilleItems;
	/// <summary>
	/// Markers made by ShowPoi, kept so HidePoi can destroy them.
	/// </summary>
	private List<GameObject> instanciatedObjects;
	public TextAnchor anchor;
	public Vector2 anchorOffset;
	private Rect groupRect = new Rect( 0,0,0,0);
	private poiState state;
	public bool isLoading;

	public TelletiaUiManager uiManager;
	public LoadingGui loadingUi = null;

	// Use this for initialization
	void Start () {
		state = poiState.off;
		initScreen();
		instanciatedObjects = new List<GameObject>();
	}
	
	void OnGUI () {
		if(state == poiState.off) return;

		if(skin != null) {
			GUI.skin = skin;
		}
		
		GUI.depth = depth;

		// Recomputed every GUI pass so the hide button follows screen size.
		initScreen();

		if(ShowHideButton) {

			if(uiManager != null)uiManager.setUiMatrix();

			if( GUI.Button( groupRect, buttonContent, GUI.skin.FindStyle(useStyle))){
				HidePoi();
			}
		}
	}

	/// <summary>
	/// The column and row of the TextAnchor each pick an x and y of edge, half-screen or origin,
	/// plus anchorOffset. Right and lower anchors need negative offsets to stay on screen.
	/// </summary>
	private void initScreen(){
		if( anchor == TextAnchor.MiddleLeft||
		   anchor == TextAnchor.UpperLeft||
		   anchor == TextAnchor.LowerLeft){
			groupRect.x = anchorOffset.x;

		}else if( anchor == TextAnchor.MiddleCenter||
		         anchor == TextAnchor.UpperCenter||
		         anchor == TextAnchor.LowerCenter){

			groupRect.x = (Screen.width/2)+anchorOffset.x;

		}else if( anchor == TextAnchor.MiddleRight||
		         anchor == TextAnchor.UpperRight||
		         anchor == TextAnchor.LowerRight){

			groupRect.x = Screen.width+anchorOffset.x;

		}

		if( anchor == TextAnchor.UpperLeft||
		   anchor == TextAnchor.UpperCenter||
		   anchor == TextAnchor.UpperRight){
			groupRect.y = anchorOffset.y;

		}else if( anchor == TextAnchor.MiddleLeft||
		         anchor == TextAnchor.MiddleCenter||
		         anchor == TextAnchor.MiddleRight){

			groupRect.y = Screen.height/2+anchorOffset.y;

		}else if( anchor == TextAnchor.LowerLeft||
		         anchor == TextAnchor.LowerCenter||
		         anchor == TextAnchor.LowerRight){

			groupRect.y = Screen.height+anchorOffset.y;

		}

		groupRect.width = areaSize.x;
		groupRect.height = areaSize.y;
	}

	public void ShowPoi() {
		if(camera360 == null){ return; }

		// The main camera is remembered here so HidePoi can turn the same camera back on.
		currentCamera = Camera.main;

		camera360.transform.position = target.position;
		if(currentCamera != null && disableMainCamera){
			currentCamera.gameObject.SetActive(false);
		}

		camera360.gameObject.SetActive(true);
		state = poiState.on;

		if(messageOn.target != null){
			messageOn.Send();
		}

		if(overideMainMenu != null) {
			overideMainMenu.IsMasked = true;
		}

		if(useResourceLoad) {
			StartCoroutine(LoadAndReplaceMaterials());
		}

		if(pastilleItems != null) {
			foreach(PastilleItem pastilleItem in pastilleItems) {
				if(pastilleItem.isActive) {
					// Uses defaultPastille when the item has no model of its own, and needs the
					// result to have a ClickListener.
					GameObject resourceGameObject = (GameObject)GameObject.Instantiate(pastilleItem.pastilleModel == null ? defaultPastille : pastilleItem.pastilleModel);
					instanciatedObjects.Add(resourceGameObject);

					ClickListener clickListener = resourceGameObject.GetComponent<ClickListener>();
					// Copies each message into a click item, with param becoming argument.
					clickListener.items = System.Array.ConvertAll<SendMessageObject, ClickListenerItem>( pastilleItem.messages , input => {
						return new ClickListenerItem()
						{
							target = input.target,
							message = input.message,
							argument = input.param
						};
					});

					resourceGameObject.transform.parent = this.transform;
					// Turns by the item's inclinations, moves distanceFromCenter along the new
					// forward axis, then shifts by the target's world position, so the marker sits
					// that far from the target in the chosen direction.
					resourceGameObject.transform.Rotate( new Vector3(pastilleItem.verticalInclination, pastilleItem.horizontalInclination, 0), Space.Self);
					resourceGameObject.transform.Translate( 0, 0, pastilleItem.distanceFromCenter, Space.Self);
					resourceGameObject.transform.Translate( target.position.x, target.position.y, target.position.z, Space.World );

					if(pastilleItem.texture != null) {
						resourceGameObject.renderer.material.mainTexture = pastilleItem.texture;
					}
				}
			}
		}

		// The target is given a fixed orientation each time, with only rotationOffset set by the
		// user.
		target.rotation = Quaternion.Euler(270, 0, rotationOffset);

		foreach(BasicMenuButton btn in controlButtons) {
			btn.enabled = true;
		}
	}

	public void HidePoi() {
		if(camera360 == null){ return; }

		if(useResourceLoad) {
			StartCoroutine(unloadMaterialsCoroutine());
		}

		camera360.gameObject.SetActive(false);
		if(currentCamera != null && disableMainCamera){
			currentCamera.gameObject.SetActive(true);
		}
		state = poiState.off;

		if(messageOff.target != null){
			messageOff.Send();
		}

		if(overideMainMenu != null) {
			overideMainMenu.IsMasked = false;
		}

		// Destroys every marker from ShowPoi and empties the list, so the next ShowPoi starts with
		// none.
		foreach(GameObject current in instanciatedObjects) {
			Destroy(current);
		}
		instanciatedObjects.Clear();

		foreach(BasicMenuButton btn in controlButtons) {
			btn.enabled = false;
		}
	}

	public bool isOn{
		get{ return state == poiState.on; }
	}

	/// <summary>
	/// Static, so it is shared by all instances: it is true while any instance's unload is still
	/// running.
	/// </summary>
	private static bool isUnloadingAsset = false;

	IEnumerator LoadAndReplaceMaterials() {
		isLoading = true;

		if(loadingUi != null) {
			loadingUi.loadingBarType = LoadingGui.LoadingGuiType.UndeterminedSoftware;
			loadingUi.enabled = true;
		}

		// Waits for a running unload to end before assigning new textures.
		while(isUnloadingAsset) {
			yield return new WaitForFixedUpdate();
		}

		// Two end-of-frame waits let at least one frame draw with the loading UI on before the
		// loads below, which do not yield.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		bool isOK = true;

		MeshRenderer targetRenderer = target.GetComponent<MeshRenderer>();
		if(targetRenderer == null) {
			Debug.Log(name + ": No Renderer found");
			isOK = false;
			isLoading = false;
			if(loadingUi != null) loadingUi.enabled = false;
			yield break;
		}

		if(targetRenderer.materials.Length == 0) {
			Debug.Log(name + ": No Materials found");
			isOK = false;
			isLoading = false;
			if(loadingUi != null) loadingUi.enabled = false;
		}

		// Adds one trailing slash so the path joins with the material name. For example, "Sky"
		// with material "Dome (Instance)" gives "Sky/Dome".
		if(resourcePath.Length > 0 && resourcePath[resourcePath.Length -1] != '/') {
			resourcePath += "/";
		}

		foreach(Material current in targetRenderer.materials) {
			// Reading renderer.materials gives material instances whose names end in "
			// (Instance)", so that suffix is removed to get the resource name.
			Texture foundTexture = Resources.Load( resourcePath + current.name.Replace(" (Instance)",string.Empty), typeof( Texture ) ) as Texture;
			if( foundTexture == null ){
				Debug.Log( name + ": no texture found ->" + resourcePath + "/" + current.name.Replace(" (Instance)",string.Empty));
				isOK = false;
				continue;
			}
			current.mainTexture = foundTexture;
		}

		// Frees assets left without references after the texture swap.
		Resources.UnloadUnusedAssets();

		isLoading = false;
		if(loadingUi != null) loadingUi.enabled = false;

		if(!isOK){
			Debug.Log("Error[" + name + "] while loading " + resourcePath);
		}
	}

	IEnumerator unloadMaterialsCoroutine() {
		isUnloadingAsset = true;
		bool isOK = true;

		MeshRenderer targetRenderer = target.GetComponent<MeshRenderer>();
		if(targetRenderer == null) {
			Debug.Log(name + ": No Renderer found");
			isOK = false;
		}
		else if(targetRenderer.materials.Length == 0) {
			Debug.Log(name + ": No Materials found");
			isOK = false;
		}

		// Clears every texture first, so the unload that follows can free them.
		if(targetRenderer != null) foreach(Material current in targetRenderer.materials) {
			current.mainTexture = null;
		}

		AsyncOperation op = Resources.UnloadUnusedAssets();
		// Priority 0 keeps the unload in the background at the lowest priority.
		op.priority = 0;

		yield return op;

		// The flag is cleared only after the unload finishes, which is when a waiting
		// LoadAndReplaceMaterials can go on.
		isUnloadingAsset = false;

		if(!isOK){
			Debug.Log("Error[" + name + "] while loading " + resourcePath);
		}
	}

	/// <summary>
	/// Does the same as unloadMaterialsCoroutine but neither waits for the unload nor sets the
	/// shared flag.
	/// </summary>
	private void unloadMaterials() {
		bool isOK = true;

		MeshRenderer targetRenderer = target.GetComponent<MeshRenderer>();
		if(targetRenderer == null) {
			Debug.Log(name + ": No Renderer found");
			isOK = false;
		}
		else if(targetRenderer.materials.Length == 0) {
			Debug.Log(name + ": No Materials found");
			isOK = false;
		}

		if(targetRenderer != null) foreach(Material current in targetRenderer.materials) {
			current.mainTexture = null;
		}

		Resources.UnloadUnusedAssets().priority = 0;

		if(!isOK){
			Debug.Log("Error[" + name + "] while loading " + resourcePath);
		}
	}
}
