/*
 * Opens a configured link, either on request or by itself after delay seconds each time the object
 * is enabled. If sendMessagesWhenDone is set, it then fires each configured message.
 */
using UnityEngine;
using System;

public class WebLinkBehaviour : MonoBehaviour {

    public bool autoStart;
    public float delay;
    public string myLink;
    public bool sendMessagesWhenDone;
    public SendMessageObject[] messages;
    void OnEnable()
    {
        if (autoStart)
        {
            Invoke("ShowLink", delay);
        }
    }

    public void ShowLink()
    {
        ShowCustomLink(myLink);
    }

    public void ShowCustomLink(string link)
    {
        // The Uri constructor throws on a malformed or relative link, so nothing opens and no
        // messages are sent; AbsoluteUri passes on the escaped form.
        Uri tel = new Uri(link);
        Application.OpenURL(tel.AbsoluteUri);
        if (sendMessagesWhenDone)
        {
            foreach(SendMessageObject so in messages) {
                so.Send();
            }
        }
    }
}
