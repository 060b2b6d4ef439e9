/*
 * Uploads images to the server at adress and reports progress and results through message windows
 * that all use ID 300. ShareImage reads a local image file, posts it with a share type and title,
 * and opens the link the server returns, either directly or as a mail body. SendEmailList encodes
 * a texture as JPEG once and posts it to each recipient in turn, then lists any failed addresses.
 * The Start handler forwards button events on window 300 to message when sendMessageWhenDone is
 * set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TelletiaUploadData : MonoBehaviour {

    public string adress;
    public bool sendMessageWhenDone;
    public SendMessageObject message;
    public Vector2 windowSize = new Vector2(400, 300);
    // Use this for initialization
    void Start () {

        // Progress windows share ID 300 with result windows, so this runs for a button event on
        // any of them; message must be assigned whenever the flag is true.
        MyGuiWindowManager.instance.onButtonWindowChanged += (object sender, WindowManagerEvent e) =>
        {
            if (e.windowID == 300)
            {
                if (sendMessageWhenDone)
                {
                    message.Send();
                }
            }
        };

    }
	

    public void ShareImage(string shareType, string title, string imagePath)
    {
        StartCoroutine(ShareImageCoroutine(shareType, title, imagePath));
    }

    private IEnumerator ShareImageCoroutine(string shareType, string title, string imagePath)
    {
        // imagePath must be an absolute local path; the file is read through WWW so that its bytes
        // can be attached.
        string _path = "file://" + imagePath;

        WWW wwwJpeg = new WWW(_path);
        yield return wwwJpeg;
        if (!string.IsNullOrEmpty(wwwJpeg.error))
        {
            Debug.Log("Error " + wwwJpeg.error);
            yield break;
        }

        WWWForm uploadForm = new WWWForm();
        uploadForm.AddField("ShareType", shareType);
        uploadForm.AddField("Title",title);
        // The bytes are sent unchanged under the name photo.jpg, whatever the source format.
        uploadForm.AddBinaryData("Image", wwwJpeg.bytes, "photo.jpg");

        Debug.Log("Start Upload");
        WWW upload = new WWW(adress, uploadForm);


        // Rebuilds the window every half second to refresh the figure; a progress of 0.4567 shows
        // as 45.67%.
        while (!upload.isDone)
        {
            MyGuiWindowManager.instance.removeAllWindow();
            MyGuiWindowManager.instance.createMessageWindow(300, windowSize, "ENVOI", string.Format("{0:0.00}", upload.uploadProgress * 100) + "%", MyGuiWindowManager.WindowType.normal);
            yield return new WaitForSeconds(0.5f);
        }

        if (!string.IsNullOrEmpty(upload.error))
        {
            MyGuiWindowManager.instance.removeAllWindow();
            MyGuiWindowManager.instance.createMessageWindow(300, windowSize, "ERREUR", "UNE ERREUR S'EST PRODUITE\n" + upload.error, MyGuiWindowManager.WindowType.okBtn);
            Debug.Log(upload.error);
        }
        else
        {
            // Success means the body starts with uppercase OK; any other reply, including an empty
            // one, is shown as an error.
            if (!upload.text.StartsWith("OK"))
            {
                MyGuiWindowManager.instance.removeAllWindow();
                MyGuiWindowManager.instance.createMessageWindow(300, windowSize, "ERREUR", "UNE ERREUR S'EST PRODUITE\n" + upload.text, MyGuiWindowManager.WindowType.okBtn);
                Debug.Log(upload.text);

            }
            else
            {
                MyGuiWindowManager.instance.removeAllWindow();
                // Drops three characters, OK plus one separator, leaving the link; the body must
                // be at least three characters long.
                string url = upload.text.Remove(0, 3);
                Debug.Log(url);
                // Case-insensitive, so mail or MAIL opens a mail draft with the link as its body.
                if (shareType.ToLower() == "mail")
                {
                    string mailTo = "mailto:?subject=La Fabrique Cubiste&body=" + url;
                    Uri mailToUrl = new Uri(mailTo);
                    Debug.Log(mailToUrl.AbsoluteUri);
                    Application.OpenURL(mailToUrl.AbsoluteUri);
                }
                else
                {

                    // new Uri throws if the remaining text is not an absolute URI.
                    Uri link = new Uri(url);
                    Debug.Log(link.AbsoluteUri);
                    Application.OpenURL(link.AbsoluteUri);
                }
            }
        }

        yield break;
    }


    public void SendEmailList(List<string> destinataires,string imageName,Texture2D image)
    {
        StartCoroutine(SendEmailListCoroutine(destinataires,imageName,image));
    }

    private IEnumerator SendEmailListCoroutine(List<string> destinataires, string imageName, Texture2D image)
    {
        // Quality 75; completion is reported through isDone, which is polled every half second
        // below.
        var encoder = new JPGEncoder(image, 75f);

        MyGuiWindowManager.instance.removeAllWindow();
        // An empty list shows 1/0 here, skips the loop and ends in the success window.
        MyGuiWindowManager.instance.createMessageWindow(300, windowSize, TelletiaMessageManager.instance.getMessage("Envoi") + " 1/" + destinataires.Count, TelletiaMessageManager.instance.getMessage("Patientez"), MyGuiWindowManager.WindowType.normal);
        while (!encoder.isDone)
        {
            yield return new WaitForSeconds(0.5f);
        }

        var data = encoder.GetBytes();

        var error = false;
        List<string> emailErrorList = new List<string>();

        int count = 1;

        foreach (string destinataire in destinataires)
        {
            WWWForm uploadForm = new WWWForm();
            uploadForm.AddField("key", "YOUR_API_KEY");
            uploadForm.AddField("language", "fr");
            uploadForm.AddField("recipientAddress", destinataire);
            // The same encoded bytes go to every recipient.
            uploadForm.AddBinaryData("attachment", data, imageName);


            Debug.Log("Start Upload");
            WWW upload = new WWW(adress, uploadForm);

            while (!upload.isDone)
            {
                MyGuiWindowManager.instance.removeAllWindow();
                // count rises only after each upload finishes, so the third of five recipients
                // shows as 3/5.
                MyGuiWindowManager.instance.createMessageWindow(300, windowSize, TelletiaMessageManager.instance.getMessage("Envoi") + " "  + count + "/" + destinataires.Count, TelletiaMessageManager.instance.getMessage("Patientez"), MyGuiWindowManager.WindowType.normal);
                yield return new WaitForSeconds(0.5f);
            }

            count++;

            // A recipient fails on a transport error or on a reply not starting with lowercase ok;
            // failures do not stop the loop.
            if (!string.IsNullOrEmpty(upload.error))
            {
                emailErrorList.Add(destinataire);
                error = true;
                Debug.Log(upload.error);
            }
            else if (!upload.text.StartsWith("ok"))
            {
                emailErrorList.Add(destinataire);
                error = true;
                Debug.Log(upload.text);
            }

        }

        // Result windows use ID 300 with an OK button, so pressing it reaches the Start handler.
        if(error)
        {
            var outstring = string.Empty;

            foreach(string s in emailErrorList)
            {
                outstring += s + "\n";
            }

            MyGuiWindowManager.instance.removeAllWindow();
            MyGuiWindowManager.instance.createMessageWindow(300, windowSize, TelletiaMessageManager.instance.getMessage("Erreur"), TelletiaMessageManager.instance.getMessage("Echec") + ":\n" + outstring, MyGuiWindowManager.WindowType.okBtn);

            Debug.Log("Error -- Cannot send email to :\n" + outstring);
        }
        else
        {
            MyGuiWindowManager.instance.removeAllWindow();
            MyGuiWindowManager.instance.createMessageWindow(300, windowSize, TelletiaMessageManager.instance.getMessage("Info"), TelletiaMessageManager.instance.getMessage("MailOk"), MyGuiWindowManager.WindowType.okBtn);
            Debug.Log("Sending Email Done");
        }

        yield break;
    }
}
