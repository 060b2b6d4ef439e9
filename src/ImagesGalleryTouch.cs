/*
 * Shows a full-screen swipeable image viewer drawn with the immediate-mode GUI, fed from an inline
 * texture array, a Resources folder, or images streamed from a server or from disk. SetGalleryOn
 * picks the source, loads it (in a coroutine for the folder and streamed modes), and only then
 * flips the state to on. Update turns touch or mouse drags into horizontal offsets of three
 * side-by-side rects and runs the slide or snap-back animation; OnGUI draws those rects, the
 * toggle button and optional nav buttons. In streamed mode, textures come from a FIFO download
 * queue into a bounded cache that is refilled around the current index after each slide.
 */
using System.Collections;
using UnityEngine;
using System.IO;

[AddComponentMenu("Telletia/GUI/Images Gallery Touch")]
public class ImagesGalleryTouch : MonoBehaviour
{
    public string useStyle="Button";
    public string useNavStyle="Button";
    public GUISkin skin;
    public int depth;
    public bool useCustomOrientation=true;
    public ScreenOrientation orientation = ScreenOrientation.AutoRotation;
    /// <summary>
    /// Orientation to restore when the gallery closes or the object is destroyed; it is captured
    /// just before the custom orientation is forced.
    /// </summary>
    private ScreenOrientation oldOrientation;

    public bool showGalleryOnButton = true;
    public bool showGalleryOffButton = true;
    public bool showNavButton = false;
    public bool useResourceFolder = false;
    public string resourceFolderPath = string.Empty;
    public bool useStreamedFile = false; //to enable the streamed feature
    public bool streamFromDisk = false;
    public bool useStreamingAssetFolfer = false;
    public string baseAdress = string.Empty;
    public string scriptAddress = string.Empty;
    public string scriptName = "list.php";
    public string[] streamedImagesList;
    ArrayList dlList; // the list of the image currently in the queue to be download
    /// <summary>
    /// Doubles as the capacity of the cache list, which AddCache uses as its eviction limit, and as
    /// the number of images fetched up front when a stream opens.
    /// </summary>
    public int imageBufferSize = 10;
    /// <summary>
    /// How many neighbours on each side are queued after a slide; Awake caps it at
    /// imageBufferSize/2 - 1, so 10 gives at most 4.
    /// </summary>
    public int preBufferedSize = 2;
    /// <summary>
    /// Cache keys in insertion order; index 0 is the oldest and is the first evicted.
    /// </summary>
    ArrayList streamCacheArray;
    /// <summary>
    /// Image index to downloaded Texture2D; membership here is what isInCache tests.
    /// </summary>
    Hashtable streamCacheHash;
    /// <summary>
    /// True while DownloadCoroutine is draining dlList; it prevents a second coroutine from
    /// starting and tells LoadStreamImage when the initial batch is done.
    /// </summary>
    bool streamDownloading;
    /// <summary>
    /// A texture whose name ends with this suffix is drawn with a play button; the name minus the
    /// suffix is the video file to play.
    /// </summary>
    public string videoImagePreviewSuffix = "_VideoPreview";
    public string streaminAssetVideoPath = string.Empty;

    public Texture2D[] imagesList;
    public TelletiaUiRect navPreviousZone;
    public TelletiaUiManager navPreviousUiScaler;
    public TelletiaUiRect navNextZone;
    public TelletiaUiManager navNextUiScaler;

    public bool sendOnMessage = false;
    public SendMessageObject messageOn;
    public bool sendOffMessage = false;
    public SendMessageObject messageOff;

    public GUIContent galleryOffContent = new GUIContent();
    public GUIContent galleryOnContent = new GUIContent();
    public GUIContent navPreviousContent = new GUIContent();
    public GUIContent navNextContent = new GUIContent();


    public string useVideoButtonStyle = "Button";
    public GUIContent videoContentOverlay = new GUIContent();
    public float videoButtonSizeRatio = 0.1f;


    //the texture shown while loading
    public Texture2D LoadTexture;
    public Color backgroundColor = Color.black;
    /// <summary>
    /// 1x1 texture filled with backgroundColor and stretched to cover the screen behind the images.
    /// </summary>
    Texture2D backgroundTex;
    public GUIContent loadWaitPicture = new GUIContent();
    public float speedRotation = 60f;

    //Gui position
    public enum verticalAlignement { none, top, center, bottom };
    public verticalAlignement verticalAnchor = verticalAlignement.top;
    public enum horizontalAligment { none, left, center, right };
    public horizontalAligment horizontalAnchor = horizontalAligment.right;
    public Vector2 anchorOffset = new Vector2(0, 0);
    /// <summary>
    /// Screen rect of the on/off button, recomputed from the anchors by initScreen on every OnGUI
    /// call.
    /// </summary>
    Rect groupRect;

    //the size of the button
    public Vector2 areaSize = new Vector2(100, 100);


    //the space between each image
    public float imageSpace = 10;
    //the transition speed
    public float transitionSpeed = 60;
    //for one handed swipe
    public float minSwipeDelta = 10;
    /// <summary>
    /// Signed swipe speed in pixels per second, positive to the right; zero when the last move was
    /// below minSwipeDelta. The nav buttons also set it to force a slide.
    /// </summary>
    float currentSpeed;
    /// <summary>
    /// The current image and its two neighbours; only mainImageRect is moved directly, and the
    /// other two are placed beside it at the end of each Update.
    /// </summary>
    Rect mainImageRect, previousImageRect, nextImageRect;
    /// <summary>
    /// Drag distance past which releasing commits a slide; initImageRect sets it to half the screen
    /// width.
    /// </summary>
    float transitionSpace = 150;
    /// <summary>
    /// Lerp parameter of the running animation, counted up by Time.deltaTime; a value above 1 means
    /// no animation is pending.
    /// </summary>
    float currentTime;
    /// <summary>
    /// True from the moment a release commits a slide until the slide finishes or SwapRect
    /// completes it early.
    /// </summary>
    bool isAnimating;

    public bool keepAspectRation = true;

    /// <summary>
    /// While true, Update ignores input and OnGUI draws only the loading screen.
    /// </summary>
    public bool isLoading;


    public enum galleryState { on, off };
    galleryState state;
    public static galleryState globalState; //test variable for other script to see if the gallery is on or off because the test is the most simple that way
    /// <summary>
    /// Index of the image in mainImageRect, valid for whichever list getImageCount reads.
    /// </summary>
    int imageNumber;

    public TelletiaUiManager uiManager;

    public LoadingGui loadingUi;

    public TelletiaDownloadManager dlManagerImage;
     
    /// <summary>
    /// Allocates the download queue and cache with capacity imageBufferSize, then caps
    /// preBufferedSize so the neighbours queued on both sides fit in the cache. With
    /// imageBufferSize 10 and preBufferedSize 2 the cap is 4, so 2 stays; with a buffer of 2 the
    /// cap is 0.
    /// </summary>
    private void Awake()
    {
        dlList=new ArrayList(imageBufferSize);
        streamCacheArray = new ArrayList(imageBufferSize);
        streamCacheHash = new Hashtable(imageBufferSize);
        preBufferedSize = Mathf.Min((imageBufferSize / 2) - 1, preBufferedSize);


    }
    void Start()
    {
        imageNumber = 0;
        state = galleryState.off;
        globalState = state;

        initScreen();

        initImageRect();

        // The background is a single pixel of backgroundColor that OnGUI stretches over the whole
        // screen.
        backgroundTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        backgroundTex.SetPixel(0, 0, backgroundColor);
        backgroundTex.Apply();

        oldOrientation = Screen.orientation;

        // A message with no target falls back to this object's transform.
        if (sendOnMessage && messageOn.target == null)
        {
            messageOn.target = transform;
        }
        if (sendOffMessage && messageOff.target == null)
        {
            messageOff.target = transform;
        }
    }

    public bool galleryIsOn
    {
        get
        {
            return state == galleryState.on;
        }
    }

    /// <summary>
    /// Sources are checked in order: resource folder, streamed files, then the inline imagesList.
    /// For the first two, the state becomes on only inside the loading coroutine, and only if at
    /// least one image was found. With the inline list and no images, nothing happens.
    /// </summary>
    public void SetGalleryOn()
    {
        Debug.Log("Set Gallery On");
       
       
        if (useResourceFolder)
        {
            StartCoroutine(loadImageFolder());
        }
        else if (useStreamedFile)
        {
            StartCoroutine(LoadStreamImage());
        }
        else if (imagesList.Length>0)
        {
            state = galleryState.on;
            globalState = state;
            imageNumber = 0;
            isAnimating = false;

            if (sendOnMessage)
            {
                messageOn.Send();
            }

            if (useCustomOrientation)
            {
                // The current orientation is saved before the custom one is forced, so
                // SetGalleryOff and OnDestroy can put it back.
                oldOrientation = Screen.orientation;
                Screen.orientation = orientation;
            }
        }
    }
    /// <summary>
    /// Closes the viewer, restores the orientation, sends the off message and releases whatever the
    /// active source loaded, so the next SetGalleryOn reloads it from scratch.
    /// </summary>
    public void SetGalleryOff()
    {
        state = galleryState.off;
        globalState = state;
        imageNumber = 0;
        StartCoroutine(restoreScreen());

        if (sendOffMessage)
        {
            messageOff.Send();
        }

        if (useResourceFolder)
        {
            unloadImageFolder();
        }
        if (useStreamedFile)
        {
            unloadStreamImage();
        }

    }

    public void OnDestroy()
    {
        if (useCustomOrientation)
        {
            Screen.orientation = oldOrientation;
        }
    }

    /**
     * A coroutine because you need to wait a few frame after restoring the orientation to set up the matrix properly
     * 
     * 
     * 
     */
    IEnumerator restoreScreen()
    {
        if (useCustomOrientation)
        {
            Screen.orientation = oldOrientation;

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

    }

    /// <summary>
    /// Waits two frames after enabling the loading UI so it can draw before the blocking
    /// Resources.LoadAll call. The copy into a Texture2D array expects every asset in the folder to
    /// be a texture.
    /// </summary>
    IEnumerator loadImageFolder()
    {
        isLoading = true;
        if (loadingUi != null)
        {
            loadingUi.loadingBarType = LoadingGui.LoadingGuiType.UndeterminedSoftware;
            loadingUi.enabled = true;
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Debug.Log("Loading folder :" + resourceFolderPath);
        Object[] list = Resources.LoadAll(resourceFolderPath);
        imagesList = new Texture2D[list.Length];
        list.CopyTo(imagesList, 0);
        Resources.UnloadUnusedAssets();

        // An empty folder leaves the gallery off; only the loading flag and UI are cleared.
        if (imagesList.Length > 0)
        {
            if (useCustomOrientation)
            {
                oldOrientation = Screen.orientation;
                Screen.orientation = orientation;
            }
            state = galleryState.on;
            globalState = state;
            imageNumber = 0;
            isAnimating = false;
            initImageRect();

            if (sendOnMessage)
            {
                messageOn.Send();
            }
        }
        isLoading=false;
        if (loadingUi != null)
        {
            loadingUi.enabled = false;
        }
    }

    /// <summary>
    /// Drops the only reference to the folder textures so that UnloadUnusedAssets can free them.
    /// </summary>
    void unloadImageFolder()
    {
        imagesList = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Builds the list of image file names, queues the first imageBufferSize downloads, and waits
    /// until the queue is empty before turning the gallery on. Remote mode asks a server script for
    /// a newline-separated listing. Android streaming assets read a list.txt file, and other disk
    /// modes list the directory.
    /// </summary>
    IEnumerator LoadStreamImage()
    {
        isLoading = true;
        if (loadingUi != null)
        {
            loadingUi.loadingBarType = LoadingGui.LoadingGuiType.UndeterminedSoftware;
            loadingUi.enabled = true;
        }

        string link;

        if (streamFromDisk || useStreamingAssetFolfer)
        {
            Debug.Log("Loading streamed imagefolder :" + Application.streamingAssetsPath + "/" + baseAdress);
            link = Application.streamingAssetsPath + "/" + baseAdress;
        }
        else
        {
            // The query passes baseAdress with the scriptAddress prefix removed. If baseAdress is
            // scriptAddress followed by "photos/", the request becomes scriptAddress + scriptName
            // + "?dir=photos/".
            link = scriptAddress+scriptName + "?dir=" + baseAdress.Remove(0,scriptAddress.Length);
            Debug.Log("Loading streamed imagefolder :" + link);
        }
        if (!streamFromDisk && !useStreamingAssetFolfer)
        {
            System.Uri url = new System.Uri(link);
            WWW www = new WWW(url.AbsoluteUri);
            yield return www;
            
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Error while loading :" + www.error
				  			);
                isLoading = false;
                if (loadingUi != null)
                {
                    loadingUi.enabled = false;
                }
                yield break;
            }
            else
            {
                Debug.Log("Output is :" + www.text);
                // Keeps only lines ending in .jpg, .jpeg or .png, matched case-insensitively;
                // other lines of the response are dropped.
                string[] list = www.text.Split('\n');
                ArrayList imgList = new ArrayList();
                foreach (string s in list)
                {
                    if (s.ToLower().EndsWith(".jpg") || s.ToLower().EndsWith(".jpeg") || s.ToLower().EndsWith(".png"))
                    {
                        imgList.Add(s);
                    }
                }
                streamedImagesList = (string[])imgList.ToArray(typeof(string));
            }
        }
        else
        {
            ArrayList imgList = new ArrayList();
            // On Android, streaming assets are read through WWW, so the folder is described by
            // list.txt rather than listed directly.
            if (useStreamingAssetFolfer && Application.platform == RuntimePlatform.Android)
            {
                string folderList = System.IO.Path.Combine(link, "list.txt");
                WWW folderListWWW = new WWW(folderList);
                bool folderListWWW_Ok=false;
                float maxTime = Time.realtimeSinceStartup;
                // Polls isDone in a loop that does not yield, for at most 10 seconds of real time.
                // If the request has not finished by then, no names are added and the list ends up
                // empty.
                while (folderListWWW_Ok == false && maxTime + 10.0f > Time.realtimeSinceStartup)
                {
                    folderListWWW_Ok = folderListWWW.isDone;
                }
                if (folderListWWW_Ok)
                {
                    Debug.Log("reading : " + folderList);
                    string[] stringList = folderListWWW.text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                    foreach (string fi in stringList)
                    {
                        Debug.Log("Processing : " + fi);
                        // Unlike the remote listing, the extension match here is case-sensitive,
                        // as it is for the directory listing below.
                        if (fi.EndsWith(".jpg") || fi.EndsWith(".jpeg") || fi.EndsWith(".png"))
                        {
                            imgList.Add(fi);
                        }
                    }
                    streamedImagesList = (string[])imgList.ToArray(typeof(string));
                }
            }
            else
            {
                System.IO.DirectoryInfo dir = new DirectoryInfo(link);
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fi in files)
                {
                    if (fi.Extension == ".jpg" || fi.Extension == ".jpeg" || fi.Extension == ".png")
                    {
                        imgList.Add(fi.Name);
                    }
                }
            }
            // This assignment runs for both disk branches, so an unfinished list.txt request
            // leaves an empty list.
            streamedImagesList = (string[])imgList.ToArray(typeof(string));
        }

        if (streamedImagesList.Length > 0)
        {
            // Queues up to imageBufferSize images from the start of the list. DownloadImage starts
            // a single coroutine that fetches them one at a time.
            for (int n = 0; n < Mathf.Min(streamedImagesList.Length, imageBufferSize); n++)
            {
                DownloadImage(n);
            }
            // The streamDownloading flag clears only when the whole queue has been downloaded, so
            // the gallery opens with its initial buffer ready.
            while (streamDownloading)
            {
                yield return new WaitForEndOfFrame();
            }

            if (useCustomOrientation)
            {
                oldOrientation = Screen.orientation;
                Screen.orientation = orientation;
            }
            state = galleryState.on;
            globalState = state;
            imageNumber = 0;
            isAnimating = false;
            initImageRect();
            
            if (sendOnMessage)
            {
                messageOn.Send();
            }
        }
        isLoading = false;
        if (loadingUi != null)
        {
            loadingUi.enabled = false;
        }
    }

    /// <summary>
    /// Destroys every cached texture and empties the queue and cache, so a later open starts with
    /// nothing buffered.
    /// </summary>
    void unloadStreamImage()
    {
        dlList.Clear();
        for (int a = 0; a < streamCacheArray.Count; a++)
        {
            int key = (int)streamCacheArray[a];
            Destroy((Texture2D)streamCacheHash[key]);
            streamCacheHash[key] = null;
            streamCacheHash.Remove(key);
            
        }
        streamCacheArray.Clear();
        streamCacheHash.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// When off, it re-applies the saved orientation if the screen has drifted from it. When on, a
    /// one-finger touch or a held mouse button drags the main image, and releasing decides between
    /// going to the previous image, going to the next one, or snapping back.
    /// </summary>
    void Update()
    {
        if (isLoading)
        {
            return;
        }

        if (state == galleryState.off)
        {
            // AutoRotation is skipped because there is no fixed orientation to force back.
            if (useCustomOrientation && oldOrientation != ScreenOrientation.AutoRotation && oldOrientation != Screen.orientation)
            {
                Screen.orientation = oldOrientation;
            }

            return;
        }

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                float deltaX = Input.GetTouch(0).deltaPosition.x;
                // The image follows the finger one-to-one; only moves larger than minSwipeDelta
                // count as a flick with a speed.
                mainImageRect.x += deltaX;
                if (Mathf.Abs(deltaX) > minSwipeDelta)
                {
                    currentSpeed = deltaX / Input.GetTouch(0).deltaTime;
                }
                else
                {
                    currentSpeed = 0;
                }
                // Grabbing the image while it is still at rest restarts the release timer.
                // Grabbing it mid-slide lets SwapRect finish a slide that has already passed the
                // threshold.
                if (!isAnimating)
                {
                    currentTime = 0;
                }
                else
                {
                    SwapRect();
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {

            // With a mouse, the "Mouse X" axis value is used as the pixel delta, and the speed is
            // that delta divided by the frame time.
            float deltaX = Input.GetAxis("Mouse X");
            mainImageRect.x += deltaX;
            if (Mathf.Abs(deltaX) > minSwipeDelta)
            {
                currentSpeed = deltaX / Time.deltaTime;
            }
            else
            {
                currentSpeed = 0;
            }

            if (!isAnimating)
            {
                currentTime = 0;
            }
            else
            {
                SwapRect();
            }
        }
        else if (currentTime <= 1 || isAnimating)
        {
            // With a screen 1080 wide, transitionSpace is 540. Releasing with x at 600, or with a
            // rightward flick faster than transitionSpeed, slides to the previous image if one
            // exists; x below -540 or a fast leftward flick goes to the next one.
            if ((mainImageRect.x > transitionSpace || currentSpeed > transitionSpeed) && imageNumber > 0)
            {
                isAnimating = true;
                AnimePictureGoPrevious();
            }
            else if ((mainImageRect.xMax < Screen.width - transitionSpace || currentSpeed < -transitionSpeed) && imageNumber < getImageCount() - 1)
            {
                isAnimating = true;
                AnimePictureGoNext();
            }
            else
            {
                AnimePictureGoBack();
            }
        }
        // The rects are resized to the screen every frame, and the neighbours are placed one image
        // width plus imageSpace to either side of the main rect.
        mainImageRect.width = Screen.width;
        mainImageRect.height = Screen.height;

        previousImageRect.width = Screen.width;
        previousImageRect.height = Screen.height;

        nextImageRect.width = Screen.width;
        nextImageRect.height = Screen.height;

        previousImageRect.x = mainImageRect.x - (previousImageRect.width + imageSpace);
        nextImageRect.x = mainImageRect.xMax + imageSpace;
    }

    /// <summary>
    /// Completes an interrupted slide at once if the main rect is already past the threshold. The
    /// neighbour's rect becomes the main rect, so the incoming image stays where it was drawn while
    /// the index moves to it. Otherwise nothing changes.
    /// </summary>
    private void SwapRect()
    {
        if (mainImageRect.x > transitionSpace && imageNumber > 0)
        {
            mainImageRect = new Rect(previousImageRect);
            imageNumber--;
            isAnimating = false;
            currentSpeed = 0;
        }
        else if (mainImageRect.xMax < Screen.width - transitionSpace && imageNumber < getImageCount() - 1)
        {
            
            mainImageRect = new Rect(nextImageRect);
            imageNumber++;
            isAnimating = false;
            currentSpeed = 0;
        }
    }

    private void AnimePictureGoBack()
    {
        // Lerp with an increasing currentTime moves a growing share of the remaining distance each
        // frame, and the rect reaches 0 once currentTime reaches 1; the Update condition then
        // stops calling this.
        mainImageRect.x = Mathf.Lerp(mainImageRect.x, 0, currentTime);
        mainImageRect.y = Mathf.Lerp(mainImageRect.y, 0, currentTime);
        currentTime += Time.deltaTime;
    }

    private void AnimePictureGoNext()
    {
        // Target is one image width plus the gap to the left, which brings the next image to x 0.
        // At currentTime 1 the rects are reset and the index advances, so the picture on screen
        // does not jump.
        mainImageRect.x = Mathf.Lerp(mainImageRect.x, -1 * (mainImageRect.width + imageSpace), currentTime);

        currentTime += Time.deltaTime;
        if (currentTime >= 1)
        {
            initImageRect();
            imageNumber++;
            isAnimating = false;
            currentSpeed = 0;
            if (useStreamedFile)
            {
                // In streamed mode, each finished slide queues the neighbours of the new index
                // that are not cached yet.
                preBufferedImages(imageNumber);
            }
            

        }
    }

    private void AnimePictureGoPrevious()
    {
        // Mirror of AnimePictureGoNext: it slides right by one width plus the gap, then resets the
        // rects and steps back one index.
        mainImageRect.x = Mathf.Lerp(mainImageRect.x, mainImageRect.width + imageSpace, currentTime);
        currentTime += Time.deltaTime;
        if (currentTime >= 1)
        {
            initImageRect();
            imageNumber--;
            isAnimating = false;
            currentSpeed = 0;
            if (useStreamedFile)
            {
                preBufferedImages(imageNumber);
            }
        }
    }

    /// <summary>
    /// Anchors the button's top-left corner to the screen. For example, right anchoring on a
    /// 1080-wide screen with an x offset of -110 gives x 970, so a negative offset is needed to
    /// keep the button on screen. Center uses integer division, so a width of 1081 gives 540. The
    /// none anchor leaves that axis unchanged.
    /// </summary>
    private void initScreen()
    {
        //x
        if (horizontalAnchor == horizontalAligment.left)
        {
            groupRect.x = anchorOffset.x;
        }
        else if (horizontalAnchor == horizontalAligment.center)
        {
            groupRect.x = Screen.width / 2 + anchorOffset.x;
        }
        else if (horizontalAnchor == horizontalAligment.right)
        {
            groupRect.x = Screen.width + anchorOffset.x;
        }

        //y
        if (verticalAnchor == verticalAlignement.top)
        {
            groupRect.y = anchorOffset.y;
        }
        else if (verticalAnchor == verticalAlignement.center)
        {
            groupRect.y = Screen.height / 2 + anchorOffset.y;
        }
        else if (verticalAnchor == verticalAlignement.bottom)
        {
            groupRect.y = Screen.height + anchorOffset.y;
        }


        groupRect.width = areaSize.x;
        groupRect.height = areaSize.y;
    }

    /// <summary>
    /// Puts all three rects at the origin with screen size; the positions of the neighbours are
    /// fixed in the next Update. It also sets the slide threshold to half the screen width.
    /// </summary>
    private void initImageRect()
    {
        mainImageRect = new Rect(0, 0, Screen.width, Screen.height);
        previousImageRect = mainImageRect;
        nextImageRect = mainImageRect;

        transitionSpace = Screen.width / 2f;
    }


    void OnGUI()
    {
        if (skin!= null){
            GUI.skin = skin;
        }
        // GUI.depth orders this component's GUI against other OnGUI scripts.
        GUI.depth=depth;

		if (isLoading)
        {
            // When a loadingUi component exists, it draws the loading state, so this script draws
            // nothing.
            if (loadingUi == null)
            {
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundTex, ScaleMode.StretchToFill);
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), LoadTexture, ScaleMode.ScaleToFit);
            }
            return;
        }
        initScreen();
        if (state == galleryState.off)
        {
            if (showGalleryOnButton && !isLoading)
            {
                if (uiManager != null)
                {
                    uiManager.setUiMatrix();
                }
                if (GUI.Button(groupRect, galleryOnContent, GUI.skin.FindStyle(useStyle)))
                {
                    SetGalleryOn();
                }
            }

        }
        else
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundTex, ScaleMode.StretchToFill);

            // keepAspectRation chooses between letterboxing each image and stretching it to the
            // full rect.
            ScaleMode ratio=keepAspectRation?ScaleMode.ScaleToFit:ScaleMode.StretchToFill;

            guiDrawImageItem(mainImageRect, imageNumber,ratio);

            // Neighbours are drawn only when they exist, so the first and last images have empty
            // space beside them.
            if (imageNumber > 0)
            {
                guiDrawImageItem(previousImageRect, imageNumber - 1,ratio);
            }


            if (imageNumber < getImageCount() - 1)
            {
                guiDrawImageItem(nextImageRect, imageNumber + 1,ratio);
            }

            if (showGalleryOffButton && !isLoading)
            {
                if (uiManager != null)
                {
                    uiManager.setUiMatrix();
                }
                if (GUI.Button(groupRect, galleryOffContent, GUI.skin.FindStyle(useStyle)))
                {
                    SetGalleryOff();
                }
            }

            // The nav buttons are drawn last, after uiManager may have changed GUI.matrix;
            // DrawNavButtons resets it itself.
            if (showNavButton)
            {
                DrawNavButtons();
            }

        }
    }

    /// <summary>
    /// Draws one image in its rect, adds a centered play button if the texture is a video preview,
    /// and overlays a rotating wait indicator while that index is still queued for download.
    /// </summary>
    void guiDrawImageItem(Rect rect,int imageNumber,ScaleMode ratio)
    {
        Texture2D image = getImage(imageNumber);
        GUI.DrawTexture(rect, image, ratio);
       if (image.name.EndsWith(videoImagePreviewSuffix))
        {
            // The play button is scaled to fit videoButtonSizeRatio of the rect while keeping the
            // overlay's proportions. With a 1080x1920 rect, a ratio of 0.1 and a 256x256 overlay,
            // the scale is min(108/256, 192/256) and the button is 108x108, centered on the rect.
            float videoButtonSizeScale = Mathf.Min((rect.width * videoButtonSizeRatio) / videoContentOverlay.image.width, (rect.height * videoButtonSizeRatio) / videoContentOverlay.image.height);
			if (GUI.Button(new Rect(0,0,videoButtonSizeScale * videoContentOverlay.image.width,videoButtonSizeScale * videoContentOverlay.image.height){center=rect.center}, videoContentOverlay, GUI.skin.FindStyle(useVideoButtonStyle)))
            {
                // A file "clip.mp4_VideoPreview.jpg" yields the texture name
                // "clip.mp4_VideoPreview", so the video path becomes "clip.mp4".
                string videoPath = image.name.Substring(0, image.name.Length - videoImagePreviewSuffix.Length);
                if (!useStreamedFile)
                {
                    Debug.Log("Starting video : " + streaminAssetVideoPath + "/" + videoPath);
                    Handheld.PlayFullScreenMovie(streaminAssetVideoPath + "/" + videoPath, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
                }
                else
                {
                    // Streamed videos are looked up beside the images, at baseAdress plus the
                    // derived file name.
                    string onlineVideoLink = baseAdress + videoPath;
                   
                    if (streamFromDisk || useStreamingAssetFolfer)
                    {
                        Debug.Log("Starting video : " + onlineVideoLink);      
                        Handheld.PlayFullScreenMovie(onlineVideoLink, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
                    }
                    else
                    {
                        System.Uri url = new System.Uri(onlineVideoLink);
                        Debug.Log("Starting video : " + url.AbsoluteUri);
                        Handheld.PlayFullScreenMovie(url.AbsoluteUri, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
                    }
                }
                Resources.UnloadUnusedAssets();
            }
        }

        // The indicator appears while the index is in dlList. The index leaves the list only after
        // its texture is in the cache.
        if (useStreamedFile && dlList.Contains(imageNumber))
        {
            if (loadWaitPicture.image!=null || loadWaitPicture.text!= string.Empty)
            {
                // A text-only indicator uses a 1x1 base size, so with a 1080x1920 rect it is drawn
                // as a 108x108 square.
                Vector2 loadSize = loadWaitPicture.image != null ? new Vector2(loadWaitPicture.image.width, loadWaitPicture.image.height) : Vector2.one;
                float loadSizeScale = Mathf.Min((rect.width * videoButtonSizeRatio) / loadSize.x, (rect.height * videoButtonSizeRatio) / loadSize.y);
                Rect scaledPosition = new Rect(0, 0, loadSizeScale * loadSize.x, loadSizeScale * loadSize.y);
                scaledPosition.center = rect.center;
                Matrix4x4 oldMatrix = GUI.matrix;
                // Rotates Time.time * speedRotation degrees around the indicator's center; the
                // saved matrix is restored so that later drawing is not rotated.
                GUIUtility.RotateAroundPivot(Time.time * speedRotation, scaledPosition.center);
                GUI.Label(scaledPosition, loadWaitPicture);
                GUI.matrix = oldMatrix;

            }
        }
    }

   

    /// <summary>
    /// In streamed mode a missing index is queued for download and LoadTexture is returned as a
    /// placeholder. Because OnGUI calls this every event, DownloadImage ignores an index that is
    /// already queued.
    /// </summary>
    Texture2D getImage(int n)
    {
        if (!useStreamedFile)
        {
            return imagesList[n];
        }
        else
        {
            if (!isInCache(n))
            {
                DownloadImage(n);
                return LoadTexture;
            }
            else
            {
                return ((Texture2D)(streamCacheHash[n]));
            }
        }
    }

    bool isInCache(int key)
    {
        return streamCacheHash.ContainsKey(key);
    }

    /// <summary>
    /// Adds the index to the download queue once. streamDownloading is set as soon as the coroutine
    /// starts running, so repeated calls within the same frame never start a second coroutine.
    /// </summary>
    void DownloadImage(int n)
    {
        if (!dlList.Contains(n))
        {
            dlList.Add(n);
            Debug.Log("Adding image " + n + " to download list " + streamedImagesList[n]);
            if (!streamDownloading)
            {
                StartCoroutine("DownloadCoroutine");
            }
        }
    }

    /* 
     * Download the image
     * if Every image is download it stop
     * 
     */
    IEnumerator DownloadCoroutine()
    {
        // Works through the queue in FIFO order from dlList[0] until it is empty; images queued
        // while it runs join the same loop.
        streamDownloading = true;
        while (dlList.Count > 0)
        {
			int key = (int)dlList[0];
			string link = baseAdress + streamedImagesList[key];
            if (streamFromDisk || useStreamingAssetFolfer)
            {
                link = Application.streamingAssetsPath + "/" + link;
            }
			if (streamFromDisk || useStreamingAssetFolfer)
			{
				if (!link.Contains("file://"))
				{
					link = "file://" + link;
				}
			}
            System.Uri url = new System.Uri(link);
            Debug.Log("Start downloading image : "+link);
            WWW www;
            // Disk reads, and remote reads without a download manager, use WWW directly. Otherwise
            // the request goes through dlManagerImage, and isFinish is polled once per fixed
            // update.
            if (streamFromDisk || useStreamingAssetFolfer || dlManagerImage == null)
            {
                www = new WWW(url.AbsoluteUri);
                www.threadPriority = ThreadPriority.High;
                yield return www;
            }
            else
            {
                TelletiaDownLoadItem input = dlManagerImage.download(url.AbsoluteUri);
                while (!input.isFinish)
                {
                    yield return new WaitForFixedUpdate();
                }
                www = input.www;
            }
			if (www.isDone)
			{
                // Outside the initial load, texture creation waits while a slide is animating or
                // the mouse button is held, so decoding does not happen in the middle of a drag.
                while (!isLoading && (isAnimating || Input.GetMouseButton(0)))
                {
                    yield return new WaitForEndOfFrame();
                }
                float t=Time.realtimeSinceStartup;
                // The 1x1 texture is resized by LoadImageIntoTexture. Its name is set from the
                // file name so that guiDrawImageItem can detect the video suffix.
                Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
                tex.name = Path.GetFileNameWithoutExtension(streamedImagesList[key]);
                www.LoadImageIntoTexture(tex);
                Debug.Log("Retrieve Texture " + streamedImagesList[key] + " in " + ((Time.realtimeSinceStartup - t) * 1000));

                yield return new WaitForEndOfFrame();
                t = Time.realtimeSinceStartup;
                AddCache(key,tex);
                Debug.Log("Add " + streamedImagesList[key] + " to Cache in " + ((Time.realtimeSinceStartup - t) * 1000));
            }
            else
            {
                // An unfinished request caches the placeholder under that index, so the image is
                // not queued again while it stays cached.
                AddCache(key,LoadTexture);
            }
            // The index is removed from the queue only after caching, so the wait indicator stays
            // visible until the texture can be drawn.
            dlList.Remove(key);
            yield return new WaitForEndOfFrame();
        }
        streamDownloading = false;
    }

    //add to cache and remove old if necessary
    void AddCache(int key,Texture2D texture)
    {
        if (!streamCacheHash.ContainsKey(key))
        {
            if (streamCacheArray.Count == streamCacheArray.Capacity)
            {
                int imageToRemove = (int)streamCacheArray[0];
                streamCacheArray.RemoveAt(0);
                Destroy((Texture2D)streamCacheHash[imageToRemove]);
                streamCacheHash[imageToRemove] = null;
                streamCacheHash.Remove(imageToRemove);
                System.GC.Collect();
            }
            streamCacheArray.Add(key);
            streamCacheHash.Add(key, texture);
        }
        
    }
    

    /**
     * Add next and previous images to the buffer if it is not done yet
     * 
     * 
     * 
     */
    void preBufferedImages(int n)
    {
        for (int a = 1; a <= preBufferedSize; a++)
        {
            int nextImage=Mathf.Clamp(n + a,0, streamedImagesList.Length - 1);
            if (!isInCache(nextImage))
            {
                DownloadImage(nextImage);
            }
            int previousImage = Mathf.Clamp(n - a, 0, streamedImagesList.Length - 1);
            if (!isInCache(previousImage))
            {
                DownloadImage(previousImage);
            }
        }
    }

    /// <summary>
    /// Reads the list that matches the active mode; it relies on that list having been filled by
    /// the loading path.
    /// </summary>
    int getImageCount()
    {
        if (useStreamedFile)
        {
            return streamedImagesList.Length;
        }
        else
        {
            return imagesList.Length;
        }
    }

    /// <summary>
    /// Each button is drawn under its own scaler matrix, reset to identity before each one. A press
    /// does not move the image itself: it sets currentSpeed just past the flick threshold, and the
    /// release branch of Update then starts the slide as if the user had flicked.
    /// </summary>
    void DrawNavButtons()
    {
        GUI.matrix = Matrix4x4.identity;

        //previous
        if (navPreviousUiScaler != null)
        {
            navPreviousUiScaler.setUiMatrix();
        }

        if (imageNumber > 0)
        {
            GUI.color = Color.white;
            if (GUI.Button(navPreviousZone.uiRect, navPreviousContent, GUI.skin.FindStyle(useNavStyle)))
            {
                // Sets the speed to 1.01 times transitionSpeed, so the test currentSpeed >
                // transitionSpeed in Update passes.
                currentSpeed = transitionSpeed * 1.01f;
                if (!isAnimating)
                {
                    currentTime = 0;
                }
                else
                {
                    SwapRect();
                }
            }
        }
        else
        {
            // With no previous image, a dimmed, semi-transparent label is drawn instead of a
            // button.
            GUI.color = new Color(0.7f, 0.7f, 0.7f, 0.5f);
            GUI.Label(navPreviousZone.uiRect, navPreviousContent, GUI.skin.FindStyle(useNavStyle));
        }



        //next
        GUI.matrix = Matrix4x4.identity;
        if (navNextUiScaler != null)
        {
            navNextUiScaler.setUiMatrix();
        }

        if (imageNumber < getImageCount() - 1)
        {
            GUI.color = Color.white;
            if (GUI.Button(navNextZone.uiRect,navNextContent,GUI.skin.FindStyle(useNavStyle)))
            {
                // Negative speed past the threshold makes Update pick the next image.
                currentSpeed = transitionSpeed * -1.01f;
                if (!isAnimating)
                {
                    currentTime = 0;
                }
                else
                {
                    SwapRect();
                }
            }
        }
        else
        {
            // With no next image, a dimmed, semi-transparent label is drawn instead of a button.
            GUI.color = new Color(0.7f, 0.7f, 0.7f, 0.5f);
            GUI.Label(navNextZone.uiRect, navNextContent, GUI.skin.FindStyle(useNavStyle));
        }
    }
}
