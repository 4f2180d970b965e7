/*
 * Stores a message for posting; OnAuth opens the SNS post popup prefab with that message as its
 * default text.
 */
using UnityEngine;
using System.Collections;
using System;

public class FacebookManager : WhSingletonMonoBehaviour<FacebookManager>
{

    private string message;

    /// <summary>
    /// Passed to the popup as maxMessageLength.
    /// </summary>
    private static int MAX_FACEBOOK_MESSAGE_LENGTH = 63206;

    void Start()
    {
    }

    /// <summary>
    /// Only records the text on the singleton; nothing is posted or shown here.
    /// </summary>
    public static void SendFacebookMessage(string message)
    {
        Instance.message = message;
    }


    private void OnInit()
    {
        Debug.Log("On Init facebook");
    }

    private void OnAuth()
    {
        ShowPostFacebookPopup();
    }


    private void OnPost()
    {
        Debug.Log("Congrats, you just postet something to facebook");
    }


    private void OnPostFailed()
    {
        Debug.Log("Opps, post failed, something was wrong facebook");
    }

    private void ShowPostFacebookPopup()
    {
        System.Action<string> postAction = ((string msg) =>
        {
            OnFacebookMessageEdited(msg);
        });

        // The popup reads these parameters by key: the length limit, the default text, the
        // callback for edited text and the title.
        Hashtable param1 = new Hashtable();
        param1["maxMessageLength"] = MAX_FACEBOOK_MESSAGE_LENGTH;
        param1["defaultMessage"] = message;
        param1["postAction"] = postAction;
        param1["title"] = "Facebookに投稿しよう！";

        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/SNS/SNSPostPopup", param1, null);
    }

    private void OnFacebookMessageEdited(string message)
    {
    }

}
