/**
 * テクスチャをダウンロードする
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes sure a UITexture is present for Awake to cache.
/// </summary>
[RequireComponent(typeof(UITexture))]
public class WhDownloadTexture : MonoBehaviour
{
    private const string TAG = "WhDownloadTexture";

    [SerializeField]
    private string _ImageURL = null;

    /** 生成直後にダウンロードする */
    [SerializeField]
    private bool _DownloadOnAwake = false;

    private UITexture _UiTexture = null;

    /** ダウンロードして設定したテクスチャ */
    private Texture2D _DownloadedTexture = null;

    void Awake()
    {
        this._UiTexture = GetComponent<UITexture>();
    }

    // Use this for initialization
    void Start ()
    {
	    // The URL set in the inspector is downloaded in Start when this flag is on.
	    if (this._DownloadOnAwake)
        {
            this.UpdateTexture(this._ImageURL);
        }
    }

    /// <summary>テクスチャを更新（既にテクスチャがアタッチされている場合はそれをクリアする）</summary>
    public void UpdateTexture(string url)
    {
        WhCallBack.WhDownloadTexture2dCallBack callback = this.FinishedDownloadTexture;
        // The URL is saved after the request is made; the texture changes only when the callback
        // arrives.
        WhSingletonMonoBehaviour<WhDownloadManager>.Instance.DownloadTexture2d(url, callback);
        _ImageURL = url;
    }

    /// <summary>ダウンロード完了</summary>
    private void FinishedDownloadTexture(Texture2D tex)
    {
        // A failed download returns null here and keeps the current texture.
        if (tex != null)
        {
            this.ClearTexture();
            this.SetTexture(tex);
        }
    }

    private void SetTexture(Texture2D tex)
    {
        tex.mipMapBias = 0;
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.filterMode = FilterMode.Bilinear;
        tex.anisoLevel = 0;
        // Passing false asks for the faster, lower-quality compression.
        tex.Compress(false);
        this._UiTexture.mainTexture = tex;
        // Remembered so ClearTexture knows this texture was created here.
        this._DownloadedTexture = tex;
    }

    public void ClearTexture()
    {
        if (this._UiTexture.mainTexture != null)
        {
            // A texture made by this component is destroyed; any other assigned texture is
            // unloaded as an asset instead.
            if (this._UiTexture.mainTexture == this._DownloadedTexture)
            {
                Destroy(this._DownloadedTexture);
            }
            else
            {
                Resources.UnloadAsset(this._UiTexture.mainTexture);
            }
            this._DownloadedTexture = null;
            this._UiTexture.mainTexture = null;
        }
    }
}
