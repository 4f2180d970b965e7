/*
 * Shows a modal dialog with either one OK button or Yes and No buttons. A show request waits until
 * any open dialog has closed, fills in its texts, stores the callback and plays the first tween on
 * the mask and on the window. A button click sends its Result to the callback and starts the
 * second tweens; FinishedInvisible then clears the callback and deactivates the root, which lets
 * the next queued dialog appear. Without two tweens on both objects, the dialog appears and closes
 * without animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 汎用ダイアログ(アセット版)
/// </summary>
public class WhDialog : MonoBehaviour
{
    /// <summary>押下コールバック</summary>
    public enum Result
    {
        /// <summary>
        /// Passed to the callback: OK is 0, YES 1, NO 2.
        /// </summary>
        OK = 0,
        YES,
        NO,
    }

    /// <summary>アニメーションステータス表示</summary>
    private const int VISIBLE = 0;
    /// <summary>
    /// Index of the hide tween in each tween array; VISIBLE's index 0 is the show tween.
    /// </summary>
    private const int INVISIBLE = 1;

    /// <summary>ダイアログのルート</summary>
    [SerializeField] private GameObject _ObjRoot = null;
    /// <summary>ダイアログの背景</summary>
    [SerializeField] private GameObject _ObjMask = null;
    /// <summary>ダイアログウィンドウ</summary>
    [SerializeField] private GameObject _ObjWindow = null;

    /// <summary>Ｏｋボタン</summary>
    [SerializeField] private GameObject _ObjOkBtn = null;
    /// <summary>Ｙｅｓボタン</summary>
    [SerializeField] private GameObject _ObjYesBtn = null;
    /// <summary>Ｎｏボタン</summary>
    [SerializeField] private GameObject _ObjNoBtn = null;

    /// <summary>ダイアログタイトル</summary>
    [SerializeField] private UILabel _LblTitle = null;
    /// <summary>ダイアログメッセージ</summary>
    [SerializeField] private UILabel _LblMessage = null;

    /// <summary>ＯｋボタンTEXT</summary>
    [SerializeField] private UILabel _LblOkBtn = null;
    /// <summary>ＹｅｓボタンTEXT</summary>
    [SerializeField] private UILabel _LblYesBtn = null;
    /// <summary>ＮｏボタンTEXT</summary>
    [SerializeField] private UILabel _LblNoBtn = null;

    /// <summary>TweenMask</summary>
    private UITweener[] _TweenMask;
    /// <summary>TweenWindow</summary>
    private UITweener[] _TweenWindow;

    /// <summary>コールバック格納</summary>
    private WhCallBack.WhDialogCallBack _DialogCallBack = null;

    /// <summary>ダイアログ表示中か？</summary>
    public bool Showing
    {
        // The root stays active from Show until FinishedInvisible, so this covers the closing
        // animation too.
        get { return _ObjRoot.activeInHierarchy; }
    }

    /// <summary>OKダイアログ表示</summary>
    public void ShowOkDialog(string title, string message, string ok, WhCallBack.WhDialogCallBack callback)
    {
        // The setup runs only after the wait, so an open dialog keeps its texts until it has
        // closed.
        StartCoroutine(this.ShowAfter(() =>
        {
            _ObjOkBtn.SetActive(true);
            _ObjYesBtn.SetActive(false);
            _ObjNoBtn.SetActive(false);

            _LblTitle.text = title;
            _LblMessage.text = message;
            // An empty or null label falls back to a localized default.
            _LblOkBtn.text = (!string.IsNullOrEmpty(ok)) ? ok : Localization.Localize("00003"); // ok
        }, callback));
    }

    /// <summary>YesNoダイアログ表示</summary>
    public void ShowYesNoDialog(string title, string message, string yes, string no, WhCallBack.WhDialogCallBack callback)
    {
        StartCoroutine(this.ShowAfter(() =>
        {
            _ObjOkBtn.SetActive(false);
            _ObjYesBtn.SetActive(true);
            _ObjNoBtn.SetActive(true);

            _LblTitle.text = title;
            _LblMessage.text = message;
            _LblYesBtn.text = (!string.IsNullOrEmpty(yes)) ? yes : Localization.Localize("00004"); // yes
            _LblNoBtn.text = (!string.IsNullOrEmpty(no)) ? no : Localization.Localize("00005"); // no
        }, callback));
    }

    /** 表示中のダイアログが閉じてから内容を設定して表示 */
    private IEnumerator ShowAfter(System.Action setup, WhCallBack.WhDialogCallBack callback)
    {
        // Checks once per frame until the current dialog has closed.
        while (this.Showing)
        {
            yield return 0;
        }
        // Setup and Show run without yielding once the wait ends, so a second queued request
        // resuming the same frame finds the root active again and keeps waiting.
        setup();
        yield return StartCoroutine(this.Show(callback));
    }

    /** Show */
    private IEnumerator Show(WhCallBack.WhDialogCallBack callback)
    {
        // ダイアログ表示が終了するまで待つ
        while (this.Showing)
        {
            yield return 0;
        }

        _DialogCallBack = callback;

        _ObjRoot.SetActive(true);
        // Without enough tweens the dialog stays shown with no animation.
        if (!this.FindTween())
        {
            yield break;
        }
        // Each tween is reset before playing so it starts from the beginning on every show.
        _TweenMask[0].ResetToBeginning();
        _TweenWindow[0].ResetToBeginning();
        _TweenMask[0].Play(true);
        _TweenWindow[0].Play(true);
    }

    /** Hide */
    private void Hide()
    {
        _ObjRoot.SetActive(true);
        if (!FindTween())
        {
            // Without hide tweens nothing will call FinishedInvisible, so it is called directly.
            this.FinishedInvisible();
            return;
        }
        _TweenMask[1].ResetToBeginning();
        _TweenWindow[1].ResetToBeginning();
        _TweenMask[1].Play(true);
        _TweenWindow[1].Play(true);
    }

    /** Tween探索 */
    private bool FindTween()
    {
        if (_TweenMask == null)
        {
            // Tween arrays are cached on first use; later calls reuse them.
            _TweenMask = _ObjMask.GetComponents<UITweener>();
        }
        if (_TweenWindow == null)
        {
            _TweenWindow = _ObjWindow.GetComponents<UITweener>();
        }
        // GetComponents returns an array, never null, so both lists need their show and hide tweens.
        return (_TweenMask != null && _TweenMask.Length > INVISIBLE && _TweenWindow != null && _TweenWindow.Length > INVISIBLE);
    }

    /// <summary>OKボタンイベント処理</summary>
    public void OnOkBtnClicked()
    {
        // The callback runs before the hide starts, so it sees the dialog still open.
        if (_DialogCallBack != null)
        {
            _DialogCallBack.Invoke(Result.OK);
        }
        this.Hide();
    }

    /// <summary>YESボタンイベント処理</summary>
    public void OnYesBtnClicked()
    {
        if (_DialogCallBack != null)
        {
            _DialogCallBack.Invoke(Result.YES);
        }
        this.Hide();
    }

    /// <summary>NOボタンイベント処理</summary>
    public void OnNoBtnClicked()
    {
        if (_DialogCallBack != null)
        {
            _DialogCallBack.Invoke(Result.NO);
        }
        this.Hide();
    }

    /** OnHideTween(Tween完了時に呼ばれる)*/
    /* UITweenerのEvent Receiverの項目 [ダイアログ(01_Yesno etc)] > WhDialog > FinishedInvisibleを設定している事*/
    public void FinishedInvisible()
    {
        // Clearing the callback here keeps a late click from reaching the previous caller.
        _DialogCallBack = null;
        _ObjRoot.SetActive(false);
    }
}
