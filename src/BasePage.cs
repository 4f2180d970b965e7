/*
 * Abstract base for pages. It finds the child named "Root", optionally adds a shared background,
 * plays the page's BGM, and shows or hides the page by moving it and toggling Root. Subclasses
 * choose their background through GetBgKind and their music through bgm, and may override the
 * Init, BeforeInit and AfterInit coroutine hooks.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class BasePage : MonoBehaviour
{
    protected GameObject root;
    protected bool _FinishedInit = false;
    protected bool _FinishedAnimation = false;

    protected virtual BG_KIND GetBgKind()
    {
        return BackGroundUtil.HomeBgKind;
    }

    /// <summary>
    /// Adds the CommonBG prefab under Root at most once: nothing is loaded if a child named
    /// CommonBG already exists or the kind is None. The coroutine waits for the texture load run on
    /// the image download manager before it finishes.
    /// </summary>
    public IEnumerator CreateBG()
    {
        Transform bgTransform = transform.Find("Root/CommonBG");

        if (bgTransform == null)
        {
            BG_KIND bgKind = GetBgKind();
            if (bgKind == BG_KIND.None)
            {
                yield break;
            }

            GameObject BGPrefab = ResourceUtil.LoadPrefab("Prefab/Common/CommonBG");
            GameObject BG = WhCommon.AddChild(transform.Find("Root").gameObject, BGPrefab);
            BG.name = "CommonBG";
            yield return WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(
                WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(bgKind, BG.GetComponent<UITexture>(), -1, -1));
        }
    }

    public virtual Boolean IsWebViewPage
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Looked up once and cached; the page needs a child named Root, or reading .gameObject on the
    /// missing result throws.
    /// </summary>
    public GameObject Root
    {
        get
        {
            if (root == null)
            {
                root = transform.Find("Root").gameObject;
            }
            return root;
        }
    }

    public bool FinishedInit
    {
        get
        {
            return _FinishedInit;
        }
    }

    protected virtual AudioManager.BGM bgm
    {
        get
        {
            return AudioManager.BGM.Others;
        }
    }

    public virtual IEnumerator BeforeInit(Hashtable param)
    {
        yield return true;
    }

    /// <summary>
    /// Waits one frame, then adds an UpdatePanel to each active UIScrollView under the page,
    /// including ones created during Init.
    /// </summary>
    public virtual IEnumerator AfterInit(Hashtable param)
    {
        yield return null;
        UIScrollView[] scrollViews = GetComponentsInChildren<UIScrollView>();
        foreach (UIScrollView scrollView in scrollViews)
        {
            scrollView.gameObject.AddComponent<UpdatePanel>();
        }
    }

    public virtual void StartExit()
    {
    }

    public virtual IEnumerator Init(Hashtable param)
    {
        yield return null;
    }

    public void StartBGM()
    {
        Debug.Log("BASE START BGM " + bgm);
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(bgm);
    }
    public void ShowRoot()
    {
        transform.localPosition = new Vector3(0, 0, 0);
        Root.SetActive(true);
    }

    /// <summary>
    /// Moves the page 720 units to the right and deactivates Root; ShowRoot undoes both.
    /// </summary>
    public void HideRoot()
    {
        transform.localPosition = new Vector3(720, 0, 0);
        Root.SetActive(false);
    }
}
