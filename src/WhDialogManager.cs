/*
 * Shows modal message panels over the UI and lets callers wait for them to close. Each Show method
 * fills in the panel's text and sizes its frame. It then picks one of three button layouts and
 * wires those buttons, and returns a coroutine that ends once the panel is inactive, so a caller
 * can yield on it. Every button path and both Cancel methods end in Close, which deactivates the
 * panel and shows the web view again. The static cancelAction links the most recent button setup
 * to CancelDialog and CancelAlert.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WhDialogManager : WhSingletonMonoBehaviour<WhDialogManager> {
    /// <summary>
    /// Names of scene objects: the camera is found with GameObject.Find, and each panel is found by
    /// name among the camera's children.
    /// </summary>
    private static string CAMERA = "UIDialog2DCamera";
    private static string DIALOG_PANEL = "30_DialogPanel";
    private static string ALERT_PANEL = "60_AlertPanel";

    private GameObject _dialogPanel;
    private GameObject _alertPanel;

    /// <summary>
    /// Looked up on first use and cached. If the cached panel has been destroyed, Unity's null
    /// comparison is true and the lookup runs again. A missing camera or panel throws here.
    /// </summary>
    private GameObject dialogPanel {
        get {
            if (_dialogPanel == null) {
                GameObject camera = GameObject.Find(CAMERA);
                _dialogPanel = camera.transform.Find(DIALOG_PANEL).gameObject;
            }
            return _dialogPanel;
        }
    }

    private GameObject alertPanel {
        get {
            if (_alertPanel == null) {
                GameObject camera = GameObject.Find(CAMERA);
                _alertPanel = camera.transform.Find(ALERT_PANEL).gameObject;
            }
            return _alertPanel;
        }
    }

    /// <summary>
    /// Two-button alert. Passing isCloseOnly false leaves room for the decide/cancel row, and
    /// CancelAlert will run onCancel.
    /// </summary>
    public Coroutine ShowAlertDialog(string message, System.Action onDecide, System.Action onCancel) {
        commonDialogSetting(alertPanel, message, false);
        commonButtonSetting(alertPanel, onDecide, onCancel);

        return StartCoroutine(Wait(alertPanel));
    }

    public Coroutine ShowAlertDialog(string message, System.Action onClose = null) {
        commonDialogSetting(alertPanel, message);
        commonButtonSetting(alertPanel, onClose);

        return StartCoroutine(Wait(alertPanel));
    }

    public Coroutine ShowDialog(string message, System.Action onDecide, System.Action onCancel) {
        commonDialogSetting(dialogPanel, message, false);
        commonButtonSetting(dialogPanel, onDecide, onCancel);

        return StartCoroutine(Wait(dialogPanel));
    }

    public Coroutine ShowDialog(string message, System.Action onClose = null) {
        commonDialogSetting(dialogPanel, message);
        commonButtonSetting(dialogPanel, onClose);

        return StartCoroutine(Wait(dialogPanel));
    }

    /// <summary>
    /// Custom button with no cancel button beside it.
    /// </summary>
    public Coroutine ShowCustomBtnDialog(string message, UIButton customBtn, System.Action action = null) {
        return ShowCustomBtnDialog(message, customBtn, false, action);
    }

    /// <summary>
    /// customBtn is moved into the panel and its click list is replaced, so any handlers it had
    /// before are dropped.
    /// </summary>
    public Coroutine ShowCustomBtnDialog(string message, UIButton customBtn, bool isExistCancelButton, System.Action action = null) {
        commonDialogSetting(dialogPanel, message, false);
        commonButtonSetting(dialogPanel, customBtn, isExistCancelButton, action);

        return StartCoroutine(Wait(dialogPanel));
    }

    /// <summary>
    /// Polls once per frame. If the panel is already inactive when this starts, the coroutine ends
    /// at once.
    /// </summary>
    IEnumerator Wait(GameObject panelObject) {
        while ( panelObject.activeSelf) {
            yield return null;
        }
    }

    public bool IsDialogShowing() {
        return dialogPanel.activeSelf;
    }

    public bool IsAlertShowing() {
        return alertPanel.activeSelf;
    }

    /// <summary>
    /// Runs the callback from the most recent button setup on either panel, which may have been
    /// made for the alert panel, then closes without calling the buttons' own handlers.
    /// </summary>
    public void CancelDialog() {
        if (cancelAction != null) {
            cancelAction();
        }

        Close(dialogPanel);
    }

    public void CancelAlert() {
        if (cancelAction != null) {
            cancelAction();
        }

        Close(alertPanel);
    }

    /// <summary>
    /// Every close path ends here, whether from a button or a Cancel method.
    /// </summary>
    private void Close(GameObject panel) {
        panel.SetActive(false);

        // ダイアログを表示させる際にファイルダウンロードの準備をさせないように非表示にしたので、
        // ここで再度表示させる
        WebViewManager.Instance.ShowCurrentPageWebView();
    }

    private void commonButtonSetting(GameObject panelObject, System.Action onDecide, System.Action onCancel) {
        cancelAction = onCancel;

        Alert alert = panelObject.GetComponent<Alert>();

        alert.closeRoot.SetActive(false);
        alert.decideCancelRoot.SetActive(true);
        alert.customRoot.SetActive(false);

        UIButton btn = alert.decideCancel_decideBtn;
        // Assigning a new list replaces handlers left from an earlier show, so each show leaves
        // exactly one handler on each button.
        btn.onClick = new List<EventDelegate>() {
            new EventDelegate(() => {
                if (onDecide != null) { onDecide(); }
                Close(panelObject);
            })
        };
        
        btn = alert.decideCancel_cancelBtn;
        btn.onClick = new List<EventDelegate>() {
            new EventDelegate(() => {
                if (onCancel != null) { onCancel(); }
                Close(panelObject);
            })
        };
    }

    /// <summary>
    /// Shared by both panels and all instances; the custom-button setup clears it, since its cancel
    /// button runs no callback.
    /// </summary>
    static System.Action cancelAction = null;
    /// <summary>
    /// Single close button. onClose also becomes the callback run by CancelDialog or CancelAlert.
    /// </summary>
    private void commonButtonSetting(GameObject panelObject, System.Action onClose) {
        cancelAction = onClose;

        Alert alert = panelObject.GetComponent<Alert>();

        alert.closeRoot.SetActive(true);
        alert.decideCancelRoot.SetActive(false);
        alert.customRoot.SetActive(false);

        UIButton btn = alert.close_closeBtn;
        btn.onClick = new List<EventDelegate>() {
            new EventDelegate(() => {
                if (onClose != null) { onClose(); }
                Close(panelObject);
            })
        };
    }

    private void commonButtonSetting(GameObject panelObject, UIButton customBtn, bool isExistCancelButton, System.Action action) {
        cancelAction = null;

        Alert alert = panelObject.GetComponent<Alert>();

        alert.closeRoot.SetActive(false);
        alert.decideCancelRoot.SetActive(false);
        alert.customRoot.SetActive(true);

        // Clears whatever an earlier call placed in the holder. Destroy takes effect at the end of
        // the frame.
        foreach (Transform child in alert.custom_customBtn.transform) {
            Destroy(child.gameObject);
        }

        // Reparented with its scale reset to 1 and Y set to 0, so the button sits on the holder's
        // row wherever it came from.
        customBtn.transform.parent = alert.custom_customBtn.transform;
        customBtn.transform.localScale = new Vector3(1f, 1f, 1f);
        customBtn.transform.SetLocalY(0);

        UIButton btn;
        // With a cancel button beside it, the custom button shifts to X 165. Otherwise its local X
        // is left as it was.
        if (isExistCancelButton) {
            customBtn.transform.SetLocalX(165);
            alert.custom_cancelBtn.gameObject.SetActive(true);
            btn = alert.custom_cancelBtn.gameObject.GetComponent<UIButton>();
            btn.onClick = new List<EventDelegate>() {
                new EventDelegate(() => {
                    // The cancel button only closes; no callback runs.
                    Close(panelObject);
                })
            };
        } else {
            alert.custom_cancelBtn.gameObject.SetActive(false);
        }

        btn = customBtn;
        btn.onClick = new List<EventDelegate>() {
            new EventDelegate(() => {
                if (action != null) { action(); }
                Close(panelObject);
            })
        };
    }

    /// <summary>
    /// isCloseOnly picks the frame layout: true for the single close button, false for the
    /// two-button and custom rows placed under the text.
    /// </summary>
    private void commonDialogSetting(GameObject panelObject, string message, bool isCloseOnly = true) {
        panelObject.SetActive(true);

        // ファイルダウンロードの準備をさせないように、ウェブビューを非表示にする
        WebViewManager.Instance.HideCurrentPageWebView();
        
        Alert alert = panelObject.GetComponent<Alert>();
        alert.contentLabel.text = message;

        // The frame sprite is looked up by the child path Window/Frame on each call.
        UISprite contentsFrameSprite = panelObject.transform.Find("Window/Frame").GetComponent<UISprite>();
        
        // 高さを自動で伸ばす
        if (isCloseOnly) {
            // Example: a label 300 high gives a frame of 400; a label 100 high gives the 272
            // minimum.
            contentsFrameSprite.height = Mathf.Max(272, alert.contentLabel.height + 100);

            // ラベルのY座標は上のので440、下のだとcontentFrame.height-280(初期値)ぶん移動している（それをキャンセルする）
            alert.contentLabel.transform.SetLocalY(contentsFrameSprite.gameObject.transform.localPosition.y - contentsFrameSprite.height / 2);

            // The close row's Y is 440 minus the frame height, for example 40 for a 400-high
            // frame, so the row moves down as the frame grows.
            alert.closeRoot.transform.localPosition = new Vector3(0, (440 - contentsFrameSprite.height));
        } else {
            // Example: a label 100 high gives a frame of 372.
            contentsFrameSprite.height = Mathf.Max(272, alert.contentLabel.height + 272); // ボタンが下についている分、約272の加算が必要

            // With the frame at Y 0 and a height of 372, the label goes to -126. Heights are ints,
            // so halving truncates.
            alert.contentLabel.transform.SetLocalY(contentsFrameSprite.gameObject.transform.localPosition.y - (contentsFrameSprite.height - 120) / 2);
            
            // Both rows sit 100 above the frame's bottom edge, at -272 in the same example. Only
            // the row the button setup made active shows.
            alert.decideCancelRoot.transform.SetLocalY(contentsFrameSprite.gameObject.transform.localPosition.y - contentsFrameSprite.height + 100);
            alert.customRoot.transform.SetLocalY(contentsFrameSprite.gameObject.transform.localPosition.y - contentsFrameSprite.height + 100);
        }
    }
}
