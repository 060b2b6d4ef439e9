using UnityEngine;
using System.Collections;

/// <summary>
/// This script sets the webcamtexture as background, also changes the positioning and scale to fit any screen. Also allows for frontfacing and backfacing cameras
/// </summary>
public class TelletiaVideoBackground : MonoBehaviour {	
	
	/// <summary>
	/// this is the required camera feed
	/// </summary>
	public Camera m_Camera = null;
	
	/// <summary>
	/// this is the renderer that will display the feed, if it's null then it will find the one on same gameobject, and create one and will use that to display
	/// </summary>
	public Renderer target = null;
	
	// Cam Texture Settings
	/// <summary>
	/// the width that is requested from the webcamera
	/// </summary>
	public int targetVideoWidth = 640;
	
	/// <summary>
	/// the height that is requested from the webcamera
	/// </summary>
	public int targetVideoHeight = 480;
	
	
	// Flip
	/// <summary>
	/// mirrors the texture when displaying frontfacing camera
	/// </summary>
	public bool flipHorizontalFrontFacing = false;
	
	/// <summary>
	/// can be used to flip texture vertically when displaying frontfacing camera
	/// </summary>
	public bool flipVerticalFrontFacing = true;
	
	public bool useFarClipPlane = true;
	public bool showDebugInfo = false;
	
	// Internal helpers
	// webcam
	WebCamTexture wcamTex = null;
	
	WebCamDevice[] devices = null;
	int currentDevice = -1;

	ScreenOrientation mScreenOrientation;
	int mScreenWidth = 0;
	int mScreenHeight = 0;
	int currentTextureWidth = 0;
	int currentTextureHeight = 0;
	
	Vector2[] camera_normal_uvs;
	Vector2[] camera_frontfacing_uvs;
	
	// Use this for initialization
	void Start () 
	{
		if( m_Camera == null )
			m_Camera = Camera.main;
		
		if( target == null )
			target = renderer;
		
		devices = WebCamTexture.devices;
		
		// With no webcam, wcamTex stays null and Update, OnEnable, OnDisable and OnGUI do nothing.
		if( devices.Length > 0 )
		{
			// Starts the camera
			wcamTex = new WebCamTexture( devices[0].name, targetVideoWidth, targetVideoHeight, 60);

            target.material.mainTexture = wcamTex;
			
			wcamTex.Play();
			 
			currentDevice = 0;
			
			Debug.Log( "Webcams Found :" );
			foreach ( WebCamDevice device in devices )
			{
				Debug.Log( device.name + " frontfacing = " + device.isFrontFacing );
			}
			
			// The size reported here may differ from the request. Update compares it every frame
			// and rebuilds the mesh when it changes.
			Debug.Log( " Request video size " + targetVideoWidth + " " + targetVideoHeight + " real video size " +  wcamTex.width + " "  + wcamTex.height );
		}
	}
	void OnEnable ()
	{
		if( wcamTex != null )
		{
			Debug.Log( "on enable video" );
			if( !wcamTex.isPlaying )
                            {
                                wcamTex.Play();
			                    Debug.Log( "set play" );
				                target.renderer.enabled = false;
                                
                            }
		}
	}
	
	void OnDisable ()
	{
		if( wcamTex != null )
		{
			Debug.Log( "on disable video" );
			if( wcamTex.isPlaying )
			{
				wcamTex.Stop();
				Debug.Log( "set stop" );
				target.renderer.enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{	
		
		if( wcamTex != null )
		{
			// When the texture size changes, the mesh is rebuilt, then positioned, then its uvs
			// are stored. copyMeshUVs reads the new mesh, so it must come last.
			if( currentTextureWidth != wcamTex.width || currentTextureHeight != wcamTex.height )
			{
				// size or resolution of the texture changed
			    currentTextureWidth = wcamTex.width;	
				currentTextureHeight = wcamTex.height;
				
				Debug.Log( "WebcamTextureInfo " + currentTextureWidth + " " + currentTextureHeight );
				 
				MeshFilter meshFilter = GetComponent<MeshFilter>();
				
				if( meshFilter== null )
				{
					meshFilter = gameObject.AddComponent<MeshFilter>();
				}
				
                meshFilter.mesh = CreateVideoMesh(10, 10);
				PositionVideoMesh();
				copyMeshUVs();				
			}
			else if( mScreenOrientation != Screen.orientation || mScreenWidth != Screen.width || mScreenHeight != Screen.height )
			{
                PositionVideoMesh();
			}
			
			if( wcamTex.didUpdateThisFrame )
			{
				// The renderer is hidden in OnEnable and OnDisable, and shown again only once a
				// new camera frame arrives.
				if( target.renderer.enabled == false )
					target.renderer.enabled = true;
			}
		}
	}
	
	void OnGUI()
	{	
        if ( showDebugInfo && wcamTex != null)
        {
            GUILayout.BeginArea(new Rect(0, 0, 500, 600));
            GUILayout.BeginVertical();

            // A non-null wcamTex means a device exists and currentDevice is valid.
            GUILayout.Label(wcamTex.deviceName + "Front facing " + devices[currentDevice].isFrontFacing);
            GUILayout.Label("Request Video Size : " + targetVideoWidth + " " + targetVideoHeight);
            GUILayout.Label("Real video size " + wcamTex.width + " " + wcamTex.height);

            GUILayout.Space(30);

            if (GUILayout.Button("Change Camera"))
            {
                ChangeWebcam();
            }

            GUILayout.EndVertical();

            GUILayout.EndArea();
        }
	}

    /// <summary>
    /// Creates a video mesh, row/cols defined by numRows, numCols, creates an array of #numRows # numCols vertices, and will calculate uvs and tris
    /// </summary>
    /// <param name="numRows">the amount of rows, should be greater than 0</param>
    /// <param name="numCols">the amount of columns, shoud be grater than 0</param>
    /// <returns></returns>
	Mesh CreateVideoMesh( int numRows, int numCols )
	{
		// create vertices,normals,uvs,triangles
		Mesh mesh = new Mesh();
		
		// Vertices
		mesh.vertices = new Vector3[ numRows * numCols ];
		// Unity returns copies of mesh arrays, so they are filled locally and assigned back
		// afterwards.
		Vector3[] vertices = mesh.vertices;
		
		for( int row = 0; row < numRows; ++row )
		for( int col = 0; col < numCols; ++col )
		{
			// numRows and numCols must be above 1. Each axis runs from -1 to 1, so with 10
			// columns, col 9 gives (9/9 - 0.5) * 2 = 1. The mesh is 2 x 2 units.
			float x = col * 1.0f / (numCols - 1) - 0.5f;
			// Row 0 is at the top (+z).
			float y = 1.0f - row * 1.0f / (numRows - 1) - 0.5f;
			
			vertices[ row * numCols + col ].x = x * 2.0f;
			vertices[ row * numCols + col ].y = 0.0f;
			// The mesh lies flat in the XZ plane. PositionVideoMesh tilts it 270 degrees about X.
			vertices[ row * numCols + col ].z = y * 2.0f;
		}
		
        mesh.vertices = vertices;
		
		// face1 v11----v21
		//         | \    |
		//         |  \   |
		//       v12----v22	      
		
		// triangles
		mesh.triangles = new int[ numRows * numCols * 2 * 3 ];
		int currentTriangleIndex = 0;
				
		float scaleU = currentTextureWidth * 1.0f / ((float)wcamTex.width );
		float scaleV = currentTextureHeight * 1.0f / ((float)wcamTex.height );
		
		mesh.uv = new Vector2[ numRows * numCols ];
		
		int[] tris = mesh.triangles;
		Vector2[] uvs = mesh.uv;
		
		// triangles and uvs
		for( int row = 0; row < numRows - 1; ++row )
		for( int col = 0; col < numCols - 1; ++col )
		{
			// draw first face
			// triangle 1
			int v11 = row * numCols + col;
			int v12 = row * numCols + col + numCols + 1;
			int v21 = row * numCols + col + numCols;
			int v22 = row * numCols + col + 1;
			tris[ currentTriangleIndex++ ] = v11;
			tris[ currentTriangleIndex++ ] = v12;
			tris[ currentTriangleIndex++ ] = v21;
			// triangle 2
			tris[ currentTriangleIndex++ ] = v12;
			tris[ currentTriangleIndex++ ] = v11;
			tris[ currentTriangleIndex++ ] = v22;
			
			// u = col / (numCols - 1) * scaleU, so it runs from 0 to scaleU across the grid.
			uvs[ v11 ] = new Vector2( col * 1.0f / ( numCols - 1 ) * scaleU, row * 1.0f / ( numRows - 1 ) * scaleV );
			uvs[ v12 ] = new Vector2( ( col + 1 ) * 1.0f / ( numCols - 1 ) * scaleU, ( row + 1 ) * 1.0f / ( numRows - 1 ) * scaleV );
			uvs[ v21 ] = new Vector2( col * 1.0f / ( numCols - 1 ) * scaleU, ( row + 1 ) * 1.0f / ( numRows - 1 ) * scaleV );
			uvs[ v22 ] = new Vector2( ( col + 1 ) * 1.0f / ( numCols - 1 ) * scaleU, row * 1.0f / ( numRows - 1 ) * scaleV );
			
		}
		
		mesh.triangles = tris;
		mesh.uv = uvs;
		
		// normals
		mesh.normals = new Vector3[ mesh.vertices.Length ];
		mesh.RecalculateNormals();
		
		return mesh;
	}
	
	void copyMeshUVs()
	{
		// create vertices,normals,texture coordinates,triangles (for flipping u)
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		
		if( meshFilter == null )
		{
            Debug.Log("Error there is no meshfilter");
			return;
		}
		Vector2[] uvs = meshFilter.mesh.uv;
		
		// Cloned so the flips below leave the back-facing set unchanged.
		camera_normal_uvs = uvs.Clone() as Vector2[];
		
		for( int i = 0; i < uvs.Length; ++i )
		{
			if( flipVerticalFrontFacing )
			{
				uvs[ i ].x = 1.0f - uvs[ i ].x;
			}
			
			if( flipHorizontalFrontFacing )
			{
				uvs[ i ].y = 1.0f - uvs[ i ].y;
			}
		}
		
		camera_frontfacing_uvs = uvs.Clone() as Vector2[];
		
		// Back-facing devices keep the mesh's own uvs, which equal camera_normal_uvs.
		if( devices[ currentDevice ].isFrontFacing )
			meshFilter.mesh.uv = camera_frontfacing_uvs;
	}
	
	void updateMeshUVs()
	{
		// create vertices,normals,texture coordinates,triangles (for flipping u)
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		
		if( meshFilter == null )
		{
            Debug.Log("Error there is no meshfilter");
			return;
		}
		
		// copyMeshUVs must have run first, or both uv arrays are still null.
		if( devices[ currentDevice ].isFrontFacing )
			meshFilter.mesh.uv = camera_frontfacing_uvs;
		else
			meshFilter.mesh.uv = camera_normal_uvs;
	}
	
	bool ShouldFitWidth()
	{
		if( mScreenWidth > mScreenHeight )
		{
			// For a 1280x720 screen and 640x480 video, 480 * 1280 / 640 = 960 >= 720, so this
			// returns true.
			float calculatedVideoHeight = currentTextureHeight * ( (float)mScreenWidth/ (float)currentTextureWidth );
			
			return calculatedVideoHeight >= mScreenHeight;
		}
		else
		{
			// In portrait the video is turned 90 degrees, so its width is set against the screen
			// height.
			float calculatedVideoHeight = currentTextureHeight * ( (float)mScreenHeight/ (float)currentTextureWidth );
			
			return calculatedVideoHeight < mScreenWidth;
		}
	}
	
	void PositionVideoMesh()
	{
		mScreenOrientation = Screen.orientation;
		mScreenWidth = Screen.width;
		mScreenHeight = Screen.height;
	
		
		// pretransform before rotating
		gameObject.transform.localRotation = Quaternion.AngleAxis( 270, Vector3.right );
		
		// Each orientation adds a turn about local Y in 90 degree steps. Orientations not listed
		// keep only the base tilt.
		if( mScreenOrientation == ScreenOrientation.LandscapeLeft )
		{
			gameObject.transform.localRotation *= Quaternion.identity;
		}
		else if( mScreenOrientation == ScreenOrientation.Portrait )
		{
			gameObject.transform.localRotation *= Quaternion.AngleAxis( 90, Vector3.up );
		}
		else if( mScreenOrientation == ScreenOrientation.LandscapeRight )
		{
			gameObject.transform.localRotation *= Quaternion.AngleAxis( 180, Vector3.up );
		}
		else if( mScreenOrientation == ScreenOrientation.PortraitUpsideDown )
		{
			gameObject.transform.localRotation *= Quaternion.AngleAxis( 270, Vector3.up );
		}
		
		if( devices[ currentDevice ].isFrontFacing )
		{
			// invert horizontal axis
			gameObject.transform.localRotation *= Quaternion.AngleAxis( 180, Vector3.up );
		}
		
		// position the mesh in the distance, already rotated to be correct
		gameObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f * currentTextureHeight / currentTextureWidth );
		
	
		// The z scale was just set to height / width (480 / 640 = 0.75), so the mesh keeps the
		// video's aspect.
		if( m_Camera.orthographic )
		{
			float sizeOrto;
			
			if( ShouldFitWidth() )
			{
				// orthographicSize is half the view height. For 1280x720, 720 / 1280 = 0.5625, so
				// the half width is 0.5625 * 1280 / 720 = 1, matching the mesh's half width.
				sizeOrto = (float)mScreenHeight / (float)mScreenWidth;
			}
			else
			{
				sizeOrto = 1;
			}
			
			// the fitted axis runs across the picture's height: scale the size by height / width
			if( ShouldFitWidth() != ( mScreenWidth > mScreenHeight ) )
				sizeOrto *= (float)currentTextureHeight / (float)currentTextureWidth;
			
			m_Camera.orthographicSize = sizeOrto;
			
			float currentOffsetDistance = 0;
			
			if( useFarClipPlane )
			{
				// The 0.99 and 1.01 factors keep the mesh just inside the clip range.
				currentOffsetDistance = m_Camera.farClipPlane * 0.99f;
			}
			else
			{
				currentOffsetDistance = m_Camera.nearClipPlane * 1.01f;
			}
			
			gameObject.transform.localPosition = new Vector3( 0, 0, currentOffsetDistance );
		}
		else // perspective
		{
			float currentOffsetDistance = 0;
			
			if( useFarClipPlane )
			{
				currentOffsetDistance = m_Camera.farClipPlane * 0.99f;
			}
			else
			{
				currentOffsetDistance = m_Camera.nearClipPlane * 1.01f;
			}
			
			// calculate corners of the camera viewport
			// create a plane in front horizontal to the camera
			// raycast the two corners of the viewport to find the points in worldspace
			// calculate the distance from these two points in camera space
			
			Plane cameraCenterPlane = new Plane( m_Camera.transform.forward, m_Camera.transform.position + m_Camera.transform.forward * currentOffsetDistance );
			// These are opposite corners of the viewport. Their hits on the plane at the mesh
			// distance give the visible span.
			Ray cameraTL = m_Camera.ScreenPointToRay( new Vector3( 0,0,0) );
			Ray cameraBR = m_Camera.ScreenPointToRay( new Vector3( m_Camera.pixelWidth,m_Camera.pixelHeight,0) );
			
			float hitDistance = 0;
			
			cameraCenterPlane.Raycast( cameraTL, out hitDistance );
			
			Vector3 distTL = m_Camera.transform.InverseTransformPoint( cameraTL.GetPoint( hitDistance ) );
			
			cameraCenterPlane.Raycast( cameraBR, out hitDistance );
		
			Vector3 distBR = m_Camera.transform.InverseTransformPoint( cameraBR.GetPoint( hitDistance ) );
			
			gameObject.transform.localPosition = new Vector3( 0, 0, currentOffsetDistance );
			
			if( ShouldFitWidth() )
			{
				// The span is halved because the unscaled mesh is 1 unit from centre to edge.
				gameObject.transform.localScale *= ( distBR.x - distTL.x ) / 2;
			}
			else
			{
				gameObject.transform.localScale *= ( distBR.y - distTL.y ) / 2;
			}
			
			// the fitted axis runs across the picture's height (the mesh's is already height / width): scale by width / height
			if( ShouldFitWidth() != ( mScreenWidth > mScreenHeight ) )
				gameObject.transform.localScale *= (float)currentTextureWidth / (float)currentTextureHeight;
		}
	}
	
	/// <summary>
	/// changes the webcam to given device number, must be greater than 0 and smaller than devics.length
	/// </summary>
	public void ChangeWebcam( int deviceNumber )
	{
		// Out-of-range numbers are ignored.
		if( deviceNumber >= 0 && deviceNumber < devices.Length )
		{
			currentDevice = deviceNumber;
			StartCoroutine( DoAction() );
		}
	}
	
	/// <summary>
	/// switches to the next available webcamera
	/// </summary>
	public void ChangeWebcam()
	{
	
		// Wraps back to device 0 after the last one.
		currentDevice = currentDevice + 1 < devices.Length ? currentDevice + 1 : 0;
		StartCoroutine( DoAction() );
	}
	
	IEnumerator DoAction()
	{
        if (target == null || devices.Length == 0)
        {
            yield break;
        }
        
            wcamTex.Stop();
        
		
		Debug.Log( "Stop webcam" );
		// The device name is changed only after the texture has been stopped and two frames have
		// ended.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		wcamTex.deviceName = devices[ currentDevice ].name;
		wcamTex.Play();
		
		Debug.Log( "Starting webcam " + devices[ currentDevice ].name );
		
		// Switching between front and back facing changes both the rotation and the uv set.
		PositionVideoMesh();	
		updateMeshUVs();
	}
	
	public Texture2D grabCam()
	{
		// Returns null when not playing. Otherwise the caller owns the new texture.
		if( wcamTex.isPlaying == false )
			return null;
		
		Color32[] colors = wcamTex.GetPixels32();
		
		// RGB24 drops the alpha channel.
		Texture2D newTexture = new Texture2D( wcamTex.width, wcamTex.height,TextureFormat.RGB24 ,false );
		
		newTexture.SetPixels32( colors );
		newTexture.Apply();
		
		return newTexture;
	}
}
