/*
 * Checks a remote version file at start and each time the application resumes. When the file's
 * first line holds a number higher than currentVersion, it shows a yes/no window with ID 321 that
 * offers the download link from the second line. A handler registered in Start watches that
 * window, opens newVersionUrl on Yes and closes the window on any answer. The coroutine stores
 * newVersionUrl before it creates the window, so the handler reads the link that goes with the
 * prompt on screen.
 */
using UnityEngine;
using System.Collections;
using System;

public class TelletiaUpdater : MonoBehaviour {

    public int currentVersion;
    public string updateUrl;
    private string newVersionUrl;

    public TextAsset windowTitle;
    public TextAsset textMessage;
    private Vector2 windowSize = new Vector2(400,150);

	// Use this for initialization
	void Start () {
        // Only window 321, the update prompt, is handled here; any button closes it, but only Yes
        // opens the stored link.
        MyGuiWindowManager.instance.onButtonWindowChanged += (object sender, WindowManagerEvent e) =>
        {
            if (e.windowID == 321)
            {
                if (e.buttonState == MyGuiWindowManager.WindowBtnState.Yes)
                {
                    Application.OpenURL(newVersionUrl);
                }
                MyGuiWindowManager.instance.removeWindow(321);
            }
        };


        StartCoroutine(UpdaterCoroutine());

	}
	
    public IEnumerator UpdaterCoroutine()
    {


        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield break;
        }
            
        // A random query value such as "?12345" makes each request URL differ, so caches are less
        // likely to return an old copy of the version file.
        string url = updateUrl + "?" + UnityEngine.Random.Range(0, int.MaxValue);

        WWW www = new WWW(url);

        yield return www;


        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Updater error : " + www.error);
            yield break;
        }

        // Splitting on both "\n" and "\r" and dropping empty entries treats "\n", "\r\n" and "\r"
        // line endings alike.
        var data = www.text.Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

        // A file with fewer than two lines is ignored without any log.
        if (data.Length >= 2)
        {
            int updateVersion = currentVersion;
            if(int.TryParse(data[0],out updateVersion))
            {
                if (updateVersion > currentVersion)
                {
                    Debug.Log("Found new version");
                    newVersionUrl = data[1];
                    // Removing window 321 first keeps a check triggered by a resume from stacking
                    // a second prompt.
                    MyGuiWindowManager.instance.removeWindow(321);
                    MyGuiWindowManager.instance.createMessageWindow(321, windowSize,
                        windowTitle.text,
                        textMessage.text, MyGuiWindowManager.WindowType.YesNoBtn);
                }
                else
                {
                    Debug.Log("No update found");
                }
            }
            else
            {
                Debug.Log("Invalide File");
            }
        }

        yield break;
    }

    /// <summary>
    /// Unpausing runs the version check again, so each resume can raise the prompt.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            StartCoroutine(UpdaterCoroutine());
        }
    }
}
