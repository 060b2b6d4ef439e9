/*
 * Checks on Android for the main expansion (OBB) file, asks the user before downloading it if it
 * is absent, then loads it and moves on to the next scene. ProcessInit runs on each enable and
 * either starts loadLevel directly or raises a yes/no window. The Start handler reacts to that
 * window's answer and to the error windows. loadLevel polls until the main file path exists, loads
 * the file once while feeding the loading bar, and then loads the next build index.
 */
using UnityEngine;
using System.Collections;

public class DownloadObbTelletia : MonoBehaviour
{
    private string expPath;
    private string debugGuiText = "waiting";
    private string logtxt;

    private bool alreadyLogged;
    private bool downloadStarted;

    public Vector2 msgWindowSize = new Vector2(450, 150);

    public LoadingGui uiLoading;

    public TextAsset errorTitle;
    public TextAsset infoTitle;

    public TextAsset externalStorageError;
    public TextAsset downloadWarningMsg;

    void Start()
    {
        // The handler matches window IDs only, so any button event on window 110 quits the app.
        MyGuiWindowManager.instance.onButtonWindowChanged += (object sender, WindowManagerEvent e) =>
        {
            if (e.windowID == 110)
            {
                MyGuiWindowManager.instance.removeAllWindow();
                Application.Quit();
            }

            if (e.windowID == 120)
            {
                MyGuiWindowManager.instance.removeAllWindow();
                if (e.buttonState == MyGuiWindowManager.WindowBtnState.Yes)
                {
                    // FetchOBB begins the download, and loadLevel polls until the main file
                    // appears, so starting it at once is fine.
                    GooglePlayDownloader.FetchOBB();
                    StartCoroutine(loadLevel());
                }
                else
                {
                    Application.Quit();
                }
            }
        };


        
    }

    void OnEnable()
    {
        // Runs on every enable, so re-enabling the object repeats the checks and can raise the
        // prompt again.
        ProcessInit();
    }

    private void ProcessInit()
    {
        uiLoading.loadingBarType = LoadingGui.LoadingGuiType.Normal;
        uiLoading.LoadingPercent = 0;
        uiLoading.enabled = true;

        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            MyGuiWindowManager.instance.createMessageWindow(110, msgWindowSize, errorTitle.text, "Use GooglePlayDownloader only on Android device!", MyGuiWindowManager.WindowType.okBtn);
            return;
        }

        expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            MyGuiWindowManager.instance.createMessageWindow(110, msgWindowSize, errorTitle.text, externalStorageError.text, MyGuiWindowManager.WindowType.okBtn);
            return;
        }

        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

        // alreadyLogged limits logging and the direct start of loadLevel to the first call, so a
        // later enable with the file present starts nothing.
        if (!alreadyLogged)
        {
            alreadyLogged = true;
            Debug.Log("expPath = " + expPath);

            if (mainPath != null)
            {
                Debug.Log("Main = " + mainPath);
                // Logs the part of mainPath after expPath's length, which is the path relative to
                // the expansion folder when mainPath begins with it.
                Debug.Log("Main = " + mainPath.Substring(expPath.Length));
                StartCoroutine(loadLevel());
            }
        }

        if (mainPath == null)
        {
            MyGuiWindowManager.instance.createMessageWindow(120, msgWindowSize, infoTitle.text,downloadWarningMsg.text, MyGuiWindowManager.WindowType.YesNoBtn);
        }
    }


    


    protected IEnumerator loadLevel()
    {

        string mainPath;
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            Debug.Log("waiting mainPath " + mainPath);
        } while (mainPath == null);

        // Keeps two running coroutines, such as one from ProcessInit and one from the Yes button,
        // from loading the file twice.
        if (!downloadStarted)
        {
            downloadStarted = true;

            string uri = "file://" + mainPath;
            Debug.Log("downloading " + uri);
            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);

            uiLoading.loadingBarType = LoadingGui.LoadingGuiType.Normal;
            uiLoading.LoadingPercent = 0;
            uiLoading.enabled = true;
            while (!www.isDone)
            {
                uiLoading.LoadingPercent = www.progress;
                yield return new WaitForFixedUpdate();
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("wwww error " + www.error);
                // Window ID 110, so pressing its button quits the app.
                MyGuiWindowManager.instance.createMessageWindow(110, msgWindowSize, "Error", "Download process error\n" + www.error, MyGuiWindowManager.WindowType.okBtn);
                yield break;
            }

            uiLoading.loadingBarType = LoadingGui.LoadingGuiType.UndeterminedNative;
            uiLoading.enabled = true;
          
            // Needs a scene after this one in the build order.
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }

}
