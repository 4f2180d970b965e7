/*
 * Loads an effect prefab from an asset bundle and plays it. LoadEffectAssetCoroutine must finish
 * before Play: it loads the bundle named _PlayAssetName, takes the asset of the same name, adds it
 * as a child, keeps its WhCustomTweenEffect and sets Ready. The bundle is destroyed afterwards
 * whether the prefab was found or not. Play then starts the child's tweens after _Delay seconds,
 * or logs a warning when loading did not succeed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * エフェクトを再生するクラス（Shader.AtlasでのみRenderQueueを用いた指定で再生する）
 * 表示位置調整等のために親子関係のゲームオブジェクトでエフェクトを再生する必要があってRenderQueueのみでは実現できない場合はWhCustomTweenEffectを使用すること。
 */
public class WhCustomTweenEffectPlayer : MonoBehaviour
{
    /** ログタグ */
    private const string TAG = "WhCustomTweenEffectPlayer";
    /** 再生状態 */
    private bool _Ready = false;
    public bool Ready
    {
        get { return _Ready; }
    }
    /// <summary>
    /// Seconds to wait before the tweens start, passed to StartTween.
    /// </summary>
    public float _Delay;

    /** 再生アクセスするアセットバンドルの名前 */
    public string _PlayAssetName = string.Empty;

    private WhCustomTweenEffect _CustomTweenEffect;

    /** 再生アセットのロード 再生前に必ずロードすること */
    public IEnumerator LoadEffectAssetCoroutine()
    {
        if (string.IsNullOrEmpty(_PlayAssetName))
        {
            // With no asset name nothing loads and Ready stays false.
            yield break;
        }
        yield return StartCoroutine(WhSingletonMonoBehaviour<WhAssetBundleManager2>.Instance.LoadAssetBundleCoroutine(_PlayAssetName));

        // 再生するWhCustomTweenEffectをロードする
        GameObject prefab = WhSingletonMonoBehaviour<WhAssetBundleManager2>.Instance.GetLoadedAsset<GameObject>(_PlayAssetName, _PlayAssetName);
        if (prefab != null)
        {
            GameObject effectObj = NGUITools.AddChild(this.gameObject, prefab);
            this._CustomTweenEffect = effectObj.GetComponent<WhCustomTweenEffect>();
            // Ready is set even if the prefab lacks WhCustomTweenEffect; Play also checks the
            // component.
            _Ready = true;
        }
        else
        {
            WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, "WhCustomTweenEffectのロードに失敗しました！ >> " + _PlayAssetName);
        }

        // ロード済みのアセットバンドルは削除
        WhSingletonMonoBehaviour<WhAssetBundleManager2>.Instance.DestroyAssetBundle(_PlayAssetName, false);
    }

    /// <summary>再生</summary>
    public void Play()
    {
        // Both checks must pass, otherwise only a warning is logged.
        if (_Ready && this._CustomTweenEffect != null)
        {
            this._CustomTweenEffect.StartTween(_Delay);
        }
        else
        {
            WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, "WhCustomTweenEffectがロードされていません！ >> " + _PlayAssetName);
        }
    }
}
