/*
 * Holds the frame, the content label and three alternative button groups of an alert: close,
 * decide and cancel, and custom. OnClose only deactivates the object and does not destroy it.
 */
using UnityEngine;

public class Alert : MonoBehaviour {

    public UISprite frame;
    public UILabel contentLabel;

    public GameObject closeRoot;
    public UIButton close_closeBtn;

    public GameObject decideCancelRoot;
    public UIButton decideCancel_decideBtn;
    public UIButton decideCancel_cancelBtn;

    public GameObject customRoot;
    public GameObject custom_customBtn;
    public UIButton custom_cancelBtn;

    public void OnClose() {
        gameObject.SetActive(false);
    }
}
