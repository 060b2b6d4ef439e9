/*
 * When enabled, sets the screen sleep timeout: zero or less means never sleep, otherwise
 * useSleepTime seconds.
 */
using UnityEngine;

public class TelletiaMobileSleepTimeBehaviour : MonoBehaviour
{
    public int useSleepTime = -1;
    public bool restoreValueOnDisable = false;
    public bool autoDisable = true;
    
    private int oldValue;

    void OnEnable()
    {
        oldValue = Screen.sleepTimeout;

        if (useSleepTime <= 0)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        else
            Screen.sleepTimeout = useSleepTime;

        if(autoDisable)
            gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Restoring is skipped with autoDisable, because the immediate deactivation in OnEnable
        // calls this and would undo the new timeout.
        if (restoreValueOnDisable && !autoDisable)
            Screen.sleepTimeout = oldValue;
    }
}
