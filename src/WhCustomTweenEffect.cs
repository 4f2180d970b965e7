/*
 * Replays every UITweener on this object and its children. Awake gathers the tweeners once;
 * StartTween waits the given delay in a coroutine, then resets each tween to its start and plays
 * it forward. Ticking _PlayNow in the inspector starts a play and unticks itself, and OnDestroy
 * stops pending delayed plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * 他オブジェクトのTweenを再生するクラス
 */
public class WhCustomTweenEffect : MonoBehaviour
{
    /** 子オブジェクトのTween */
    private UITweener[] _Tweens;
    /** 生成直後に再生 */
    [SerializeField] private bool _PlayNow = false;

    void Awake()
    {
        // Tweeners added to children after Awake are not included.
        this._Tweens = this.GetComponentsInChildren<UITweener>();
    }

    void OnDestroy()
    {
        this.StopAllCoroutines();
    }

    void OnValidate()
    {
        if (_PlayNow)
        {
            StartTween();
            // Resetting the flag makes the inspector checkbox act as a one-shot play button.
            _PlayNow = false;
        }
    }

    /// <summary>再生</summary>
    public void StartTween()
    {
        this.StartTween(0f);
    }

    /// <summary>delay秒後に再生</summary>
    public void StartTween(float delay)
    {
        this.StartCoroutine(this.StartTweenCoroutine(delay));
    }

    /// <summary>取得して再生（別途バンドルからロードした際に使用）</summary>
    private IEnumerator StartTweenCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        foreach (UITweener tween in this._Tweens)
        {
            // Resetting first makes every play start from the beginning, even mid-tween.
            tween.ResetToBeginning();
            tween.Play(true);
        }
    }
}
