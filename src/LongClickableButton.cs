/*
 * UIButton that runs onLongClick once a press has been held for LONG_CLICK_SECONDS. It runs
 * onClick only for a release that comes before that point and follows no drag. isLongClickStarted
 * is the shared arming flag: a press sets it, and a fired long click, a drag or a click clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 長押ししたとき、動かしたとき、それぞれのイベントハンドリングをする拡張UIButtonを提供する.
/// onLongClick使用時には、nativeSupportForMouse=false, touchBlockerにスクロールviewを渡さないようにしてください.
/// 
/// </summary>
public class LongClickableButton : UIButton {
    public List<EventDelegate> onLongClick = new List<EventDelegate>();
    private static float LONG_CLICK_SECONDS = 0.6f;
    private bool isLongClickStarted = false;
    private bool isMoved = false;
    private bool isPressing = false;
    private long startTime = 0;

    private void Update() {
        // DateTime ticks are 100 ns, so 0.6 s equals 6,000,000 ticks; OnLongClick clears the
        // arming flag, so handlers fire only once per press.
        if (isPressing && DateTime.Now.Ticks - startTime > LONG_CLICK_SECONDS * 10000000) {
            OnLongClick();
        }
    }

    protected override void OnHover(bool isOver) {
        base.OnHover(isOver);
        isMoved = false;
    }

    protected override void OnPress(bool isPressed) {
        base.OnPress(isPressed);
        isPressing = isPressed;

        // After a drag, the next press event only clears the drag mark and arms no long click.
        if (isMoved) {
            isMoved = false;
            return;
        }

        if (isPressed) {
            CancelLongClick();
            StartLongClick();
        }
    }

    protected override void OnDragOver() {
        base.OnDragOver();
        CancelLongClick();
        isMoved = true;
    }

    protected override void OnDragOut() {
        base.OnDragOut();
        CancelLongClick();
        isMoved = true;
    }

    protected override void OnSelect(bool isSelected) {
        base.OnSelect(isSelected);
    }

    /// <summary>
    /// Base is not called, so onClick runs only here and only while still armed, which excludes a
    /// release after a long click has fired.
    /// </summary>
    protected override void OnClick() {
        if (isEnabled && isLongClickStarted) {
            if (isMoved) {
                return;
            }

            UIButton.current = this;
            EventDelegate.Execute(onClick);
            UIButton.current = null;
            CancelLongClick();
        }
    }

    private void StartLongClick() {
        if (isEnabled && !isLongClickStarted) {
            isLongClickStarted = true;
            startTime = DateTime.Now.Ticks;
        }
    }

    private void OnLongClick() {
        if (isEnabled && isLongClickStarted && !isMoved) {
            UIButton.current = this;
            EventDelegate.Execute(onLongClick);
            UIButton.current = null;
            isLongClickStarted = false;

        }
    }

    private void CancelLongClick() {
        isLongClickStarted = false;
    }
}
