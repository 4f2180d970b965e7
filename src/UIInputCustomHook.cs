/*
 * Hooks into the UIInput on the same object. Start caches the input and its label, records the
 * label's maxLineCount, and assigns two handlers to the input's BeforeShowKeyboard and
 * AfterShowKeyboard hooks. Both handlers only write a log line through WhLogManager.
 */
using UnityEngine;

/// <summary>
/// UIInputCustomHook.cs
/// 改行処理をキーボードサイズに依存しないようフックする
/// </summary>
public class UIInputCustomHook : MonoBehaviour
{
    /** maxlinecountをkeyboard表示前に変更できる */
    private UIInput _input;
    private UILabel _sendLabel;
    private int _defaultMaxLineCount = 1;
    private bool IsInputEnable
    {
        // True once Start has found a UIInput on this object.
        get { return (_input != null); }
    }

    // Use this for initialization
    void Start()
    {
        this._input = GetComponent<UIInput>();
        // Without a UIInput nothing is hooked and both handlers stay unused.
        if (this.IsInputEnable)
        {
            this._sendLabel = this._input.label;
            this._defaultMaxLineCount = this._sendLabel.maxLineCount;

            this._input.BeforeShowKeyboard = this.OnBeforeShowKeyBoard;
            this._input.AfterShowKeyboard = this.OnAfterShowKeyBoard;
        }
    }

    private void OnBeforeShowKeyBoard()
    {
        WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("UIInputCustomHook", "hook BeforeShowKeyboard");
    }

    private void OnAfterShowKeyBoard()
    {
        WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("UIInputCustomHook", "hook AeforeShowKeyboard");
    }
}
