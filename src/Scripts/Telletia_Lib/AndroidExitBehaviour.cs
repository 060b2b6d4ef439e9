/*
 * Quits the app on Escape. With askForConfirmation off it quits at once. With it on, it first
 * shows a Yes/No window with the fixed ID 123 through MyGuiWindowManager. The handler added in
 * Start reacts only to button events for that ID.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Interactions/Android/Exit Behaviour")]
public class AndroidExitBehaviour : MonoBehaviour {

    public bool askForConfirmation;
    public TextAsset windowTitle;
    public TextAsset textMessage;
    public Vector2 windowSize = new Vector2(400,150);

	void Start () {
        MyGuiWindowManager.instance.onButtonWindowChanged += delegate(System.Object sender, WindowManagerEvent e)
        {
			if (e.windowID == 123)
            {
                if (e.buttonState == MyGuiWindowManager.WindowBtnState.Yes)
                {
                    Invoke("PerformQuit", 0.05f);
                }
                else
                {
                    // Any answer other than Yes closes the window, so Escape can ask again.
                    MyGuiWindowManager.instance.removeWindow(123);
                }
            }
		}; 
	}
	
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (askForConfirmation)
            {
			    MyGuiWindowManager.instance.removeWindow(123);// Just in case it was already shown
                // The removal above matters because createMessageWindow adds the ID with
                // Dictionary.Add, which throws if the ID is still there. Both TextAssets are read
                // without checks, so they must be assigned when confirmation is on.
                MyGuiWindowManager.instance.createMessageWindow(123, windowSize, windowTitle.text, textMessage.text, MyGuiWindowManager.WindowType.YesNoBtn);
            }
            else
            {
                Application.Quit();
            }
        }
    }

    void PerformQuit()
    {
        Application.Quit();
    }
}
