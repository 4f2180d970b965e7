/*
 * Downloads an image with WWW and hands the texture to a callback, or null on any failure.
 * Requests run one at a time. The coroutine waits while _MutexFlag is set, holds the flag for the
 * whole download including retries, then clears it. A failed attempt is retried until tryCount
 * reaches _AutoRetryCount.
 */
using UnityEngine;
using System.Collections;

public class WhDownloadManager : WhSingletonMonoBehaviour<WhDownloadManager>
{
    #region Define
    const string TAG = "WhDownloadManager";
    #endregion Define

    #region Var

    /// <summary>
    /// Extra attempts after the first. With 2, a URL is tried up to three times before the callback
    /// gets null.
    /// </summary>
    [SerializeField]
    private int _AutoRetryCount = 2;

    /// <summary>
    /// Shared by every download coroutine of this instance, and set while one of them is
    /// downloading.
    /// </summary>
    bool _MutexFlag = false;
    #endregion Var

    #region Public Method

    /// <summary>
    /// Download the texture2d.
    /// </summary>
    public void DownloadTexture2d(string url, WhCallBack.WhDownloadTexture2dCallBack callBack)
    {
        StartCoroutine(DownloadTexture2dCoroutine(url, callBack));
    }
    #endregion Public Method

    #region Private Method

    /// <summary>
    /// Downloads the texture2d coroutine.
    /// </summary>
    private IEnumerator DownloadTexture2dCoroutine(string url, WhCallBack.WhDownloadTexture2dCallBack callBack)
    {
        // For an empty URL the callback gets null at once and the flag is never taken.
        if (string.IsNullOrEmpty(url))
        {
            if (null != callBack)
            {
                callBack(null);
            }
            yield break;
        }

        // Only these exact suffixes pass. A mixed-case extension such as Png, or a query string
        // after the extension, leads to null.
        if (url.EndsWith("png") == false &&
            url.EndsWith("jpg") == false &&
            url.EndsWith("jpeg") == false &&
            url.EndsWith("PNG") == false &&
            url.EndsWith("JPG") == false &&
            url.EndsWith("JPEG") == false)
        {
            if (null != callBack)
            {
                callBack(null);
            }
            yield break;
        }

        while (_MutexFlag)
        {
            yield return 0;
        }

        _MutexFlag = true;

        WhLogManager.Instance.Log(TAG, "download image >> " + url);

        bool result = false;
        int tryCount = 0;

        do
        {
            WWW www = new WWW(url);

            // Yields until the request is done or reports an error.
            while (!www.isDone && www.error == null)
            {
                yield return 0;
            }

            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    Texture2D tex = www.texture;

                    // Only a texture for which isBogus() is false goes to the callback and counts
                    // as success.
                    if (tex.isBogus() == false)
                    {
                        if (null != callBack)
                        {
                            callBack(tex);
                        }
                        result = true;
                    }
                    else
                    {
                        WhLogManager.Instance.LogError(TAG, "texture is bogus >> " + url);
                    }
                }
                catch (System.Exception exc)
                {
                    WhLogManager.Instance.LogError(TAG, exc.Message + " >> " + url);
                }
            }
            else
            {
                WhLogManager.Instance.LogError(TAG, www.error + " >> " + url);
            }

            if (null != www)
            {
                www.Dispose();
            }

            www = null;

            // Trace with 2: failures at tryCount 0 and 1 raise it to 1 and then 2. A failure at 2
            // passes null and leaves the loop.
            if (false == result)
            {
                if (_AutoRetryCount <= tryCount)
                {
                    if (null != callBack)
                    {
                        callBack(null);
                    }
                    break;
                }
                tryCount++;
                WhLogManager.Instance.Log(TAG, "retry count >> " + tryCount + " >> " + url);
            }
        } while (false == result);

        _MutexFlag = false;
    }
    #endregion Private Method
}
