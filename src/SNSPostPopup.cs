/*
 * Post composing popup. Init reads the title, character limit, default text and post callback from
 * its parameters before calling base.Init. OnClickPost rejects empty text with an alert and
 * otherwise passes the label's text to the callback.
 */
using System.Collections;
using UnityEngine;

public class SNSPostPopup : BasePopup
{
    public UILabel titleLabel;
    public UIInput messageInput;

    System.Action<string> postAction;

    public override void Init(Hashtable param)
    {
        titleLabel.text = (string)param["title"];
        messageInput.characterLimit = (int)param["maxMessageLength"];
        messageInput.label.text = (string)param["defaultMessage"];

        postAction = (System.Action<string>)param["postAction"];

        base.Init(param);
    }

    public void OnClickPost()
    {
        var str = messageInput.label.text;
        if (string.IsNullOrEmpty(str))
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("文章が入力されていません。", null);
            return;
        }

        postAction(str);
    }
}
