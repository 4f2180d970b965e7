/*
 * Shows a loading overlay of one of three kinds. Show picks the kind, falling back from Tips to
 * Loading when no tips exist, then ViewSetting turns the root and mask on, sets the mask's alpha
 * and activates only the matching child. For Tips a random tip text is put in the label. Hide and
 * FinishedInvisible both simply deactivate the root.
 */
using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// Loading
/// </summary>
public class WhLoading : MonoBehaviour
{
    /// <summary>アニメーションステータス表示</summary>
    private const int VISIBLE = 0;
    private const int INVISIBLE = 1;

    public enum LoadingType
    {
        /// <summary>
        /// Tips is 4, so the values are not contiguous.
        /// </summary>
        None    = 0,
        Loading,
        LoadingSmall,
        Tips    = 4,
    }
    private LoadingType	lt;

    /// <summary>ローディングのルート</summary>
    [SerializeField] private GameObject _ObjRoot = null;
    /// <summary>ローディングの背景</summary>
    [SerializeField] private GameObject _ObjMask = null;

    /// <summary>通常ローディング</summary>
    [SerializeField] private GameObject _ObjLoading = null;
    /// <summary>小ローディング</summary>
    [SerializeField] private GameObject _ObjLoadingSmall = null;
    /// <summary>TiPS</summary>
    [SerializeField] private GameObject _ObjTips = null;

    /// <summary>TweenMask</summary>
    private UITweener[] _TweenMask;
    /// <summary>TweenLoading</summary>
    private UITweener[] _TweenWindow;

    /// <summary>TiPS表示</summary>
    [SerializeField] private UILabel TipsLabel;


    /// <summary>インジケータ表示中か？</summary>
    public bool Showing
    {
        // True while the root is active in the hierarchy.
        get { return _ObjRoot.activeInHierarchy; }
    }
    /// <summary>インジケータ表示</summary>
    public void Show()
    {
        // The plain overload shows the normal loader with the half-transparent mask.
        this.Show(LoadingType.Loading, false);
    }

    /// <summary>Loading表示</summary>
    public void Show(LoadingType lt, bool notShowMask = false)
    {
        if (lt == LoadingType.Tips) {
            // An empty or null tip list turns a Tips request into the normal loader.
            if (Tip.Models == null || Tip.Models.Count == 0)
            {
                lt = LoadingType.Loading;
            }
        }
        // Showing None deactivates the root and mask, so it works as a hide.
        this.ViewSetting(lt, notShowMask);

        // TiPSの抽選
        if (lt == LoadingType.Tips) {
            var tipsAll = Tip.Models.ToList ();
            // Range on ints excludes the upper bound, so three tips give indices 0 to 2.
            int rndTips = UnityEngine.Random.Range (0, tipsAll.Count);
            TipsLabel.text = tipsAll [rndTips].Text;
        }
    }

    /// <summary>Loading非表示</summary>
    public void Hide()
    {
        _ObjRoot.SetActive(false);
    }

    /// <summary>Tween探索</summary>
    private bool FindTween()
    {
        if (_TweenMask == null)
        {
            _TweenMask = _ObjMask.GetComponents<UITweener>();
        }
        if (_TweenWindow == null)
        {
            _TweenWindow = _ObjLoading.GetComponents<UITweener>();
        }
        return (_TweenMask != null && _TweenWindow != null);
    }

    /// <summary>表示設定</summary>
    private void ViewSetting(LoadingType lt, bool notShowMask)
    {
        _ObjRoot.SetActive(lt != LoadingType.None);
        _ObjMask.SetActive(lt != LoadingType.None);
        if (notShowMask == true) {
            // The mask stays active at alpha 0, so it is invisible but still present.
            _ObjMask.GetComponent<UIWidget> ().alpha = 0f;
        } else {
            _ObjMask.GetComponent<UIWidget> ().alpha = 0.5f;
        }
        // Exactly one of the three children is active, or none for None.
        _ObjLoading.SetActive(lt == LoadingType.Loading);
        _ObjLoadingSmall.SetActive(lt == LoadingType.LoadingSmall);
        _ObjTips.SetActive(lt == LoadingType.Tips);
    }

    /** OnHideTween(Tween完了時に呼ばれる) */
    /* UITweenerのEvent ReceiverにWhLoading > FinishedInvisibleを設定している事 */
    public void FinishedInvisible()
    {
        // Does the same as Hide, for use as a tween end event.
        _ObjRoot.SetActive(false);
    }
}
