/*
 * Plays a sound clip in response to NGUI input messages on this object. The trigger field chooses
 * which of hover, unhover, press, release or click plays the clip, and Custom plays it only
 * through Play. Volume always comes from AudioManager's SE volume, with pitch from this component.
 * mIsOver remembers the last hover or press state so repeated identical messages do not replay the
 * clip.
 */
using UnityEngine;

/**
 * UIButtonにアタッチするサウンド調整用クラス
 * シーンバイシーンでBGMにNGUIのボタン押下有りと組み合わされた時に手動で対応できる様にしているクラス。
 */
public class WhCustomPlaySound : MonoBehaviour
{
    /// <summary>サウンドのトリガーを指定する列挙</summary>
    public enum Trigger
    {
        /// <summary>
        /// OnClick is the default trigger.
        /// </summary>
        OnClick,        /** シングルタップに反応してサウンドを再生 */
        OnMouseOver,    /** ホバー時に反応してサウンドを再生する(NGUIのデフォルト動作。タップでは動かない) */
        OnMouseOut,     /** ホバー時に反応してサウンドを再生する(NGUIのデフォルト動作。タップでは動かない) */
        OnPress,        /** 長押し時に反応してサウンドを再生は使っていないのでたぶん使えない */
        OnRelease,      /** 長押し時に反応してサウンドを再生は使っていないのでたぶん使えない */
        /// <summary>
        /// Custom matches no message handler, so only Play makes a sound.
        /// </summary>
        Custom,         /** 手動でサウンドのトリガをPlay()を呼び出す事でサウンドを再生する */
    }
    /** アタッチするボタン */
    public AudioClip audioClip;
    /** ぼリュームの調整 */
    [Range(0f, 1f)] public float volume = 1f;
    /** pitchの調整 */
    [Range(0f, 2f)] public float pitch = 1f;
    /** トリガーの調整 */
    public Trigger trigger = Trigger.OnClick;
    /// <summary>
    /// Shared by the hover and press paths; each trigger uses only one of them.
    /// </summary>
    private bool mIsOver = false;

    /// <summary>ホバー処理</summary>
    void OnHover(bool isOver)
    {
        // Only OnMouseOver drops repeats: a second hover-in without a hover-out returns here.
        if (this.trigger == Trigger.OnMouseOver)
        {
            if (this.mIsOver == isOver)
            {
                return;
            }
            this.mIsOver = isOver;
        }

        if (this.enabled)
        {
            // Hover-in plays for OnMouseOver and hover-out for OnMouseOut; other triggers play
            // nothing here.
            if ((isOver && this.trigger == Trigger.OnMouseOver) ||
                (!isOver && this.trigger == Trigger.OnMouseOut))
            {
                NGUITools.PlaySound(audioClip, WhSingletonMonoBehaviour<AudioManager>.Instance.getSEVolume(), pitch);
            }
        }
    }

    /// <summary>先押し処理</summary>
    void OnPress(bool isPressed)
    {
        if (this.trigger == Trigger.OnPress)
        {
            // Same repeat guard as hover, applied only for the OnPress trigger.
            if (this.mIsOver == isPressed)
            {
                return;
            }
            this.mIsOver = isPressed;
        }

        if (this.enabled)
        {
            // Press-down plays for OnPress and release plays for OnRelease.
            if ((isPressed && this.trigger == Trigger.OnPress) ||
                (!isPressed && this.trigger == Trigger.OnRelease))
            {
                NGUITools.PlaySound(audioClip, WhSingletonMonoBehaviour<AudioManager>.Instance.getSEVolume(), pitch);
            }
        }
    }

    /// <summary>押下処理</summary>
    void OnClick()
    {
        if (this.enabled && this.trigger == Trigger.OnClick)
        {
            NGUITools.PlaySound(audioClip, WhSingletonMonoBehaviour<AudioManager>.Instance.getSEVolume(), pitch);
        }
    }

    /// <summary>選択処理</summary>
    void OnSelect(bool isSelected)
    {
        if (this.enabled)
        {
            // Deselect is always passed on as a hover-out, but select counts as a hover-in only
            // under the controller scheme.
            if (!isSelected || (UICamera.currentScheme == UICamera.ControlScheme.Controller))
                OnHover(isSelected);
        }
    }

    /// <summary>再生メソッド Customでトリガした場合は手動でここを呼び出す。 </summary>
    public void Play()
    {
        // Plays regardless of trigger or enabled state.
        NGUITools.PlaySound(audioClip, WhSingletonMonoBehaviour<AudioManager>.Instance.getSEVolume(), pitch);
    }
}
