/*
 * Shows and hides a dialog made of a mask and a window, each animated by its own UITweener
 * components. Tween index 0 on each plays on show and index 1 on hide, matching VISIBLE and
 * INVISIBLE. If either object has fewer than two tweens, showing just activates the root and
 * hiding deactivates it at once.
 */
using UnityEngine;

public class DialogBase : MonoBehaviour
{
  private const int VISIBLE = 0;
  private const int INVISIBLE = 1;
  public GameObject _DialogRoot;
  public GameObject _ObjMask;
  public GameObject _ObjWindow;
  private UITweener[] _TweenMask;
  private UITweener[] _TweenWindow;

  public bool Showing
  {
    get
    {
      // Stays true during the hide animation, until the root is deactivated.
      return this._DialogRoot.activeInHierarchy;
    }
  }

  private void Start()
  {
  }

  private void Update()
  {
  }

  public void Show()
  {
    this._DialogRoot.SetActive(true);
    if (!this.FindTween())
      return;
    this._TweenMask[0].ResetToBeginning();
    this._TweenWindow[0].ResetToBeginning();
    this._TweenMask[0].Play(true);
    this._TweenWindow[0].Play(true);
  }

  public void Hide()
  {
    // The root is kept active so the hide tweens are visible. It turns off only in
    // FinishedInvisible, which this class calls only when the tweens are missing.
    this._DialogRoot.SetActive(true);
    if (!this.FindTween())
    {
      this.FinishedInvisible();
    }
    else
    {
      this._TweenMask[1].ResetToBeginning();
      this._TweenWindow[1].ResetToBeginning();
      this._TweenMask[1].Play(true);
      this._TweenWindow[1].Play(true);
    }
  }

  /// <summary>
  /// Caches the tween arrays on first use and reports whether both objects have at least two
  /// tweens.
  /// </summary>
  private bool FindTween()
  {
    if (this._TweenMask == null)
      this._TweenMask = this._ObjMask.GetComponents<UITweener>();
    if (this._TweenWindow == null)
      this._TweenWindow = this._ObjWindow.GetComponents<UITweener>();
    if (this._TweenMask != null && this._TweenMask.Length > INVISIBLE)
      return this._TweenWindow != null && this._TweenWindow.Length > INVISIBLE;
    return false;
  }

  public void FinishedInvisible()
  {
    this._DialogRoot.SetActive(false);
  }
}
