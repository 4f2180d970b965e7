using System.Collections;
using UnityEngine;

/// <summary>
/// UniWebView でWebページを表示する。表示・非表示は WebViewManager がポップアップやページ遷移に合わせて切り替える。
/// ページからのメッセージ（uniwebview://path?k=v）は、引き継ぎ(transfer)以外はページリンクとして開く
/// </summary>
public class WebViewCtrl : MonoBehaviour
{
	protected UniWebView webView;
	private bool isLoaded;
	private bool isLoadFailed;

	public IEnumerator Show(string url, bool isFullScreen)
	{
		// Each call adds another UniWebView component; webView keeps only the latest.
		webView = gameObject.AddComponent<UniWebView>();
		webView.OnReceivedMessage += OnReceivedMessage;
		// isLoaded is set on failure too, so Show finishes either way; isLoadFailed lets
		// ReloadIfNeeded retry.
		webView.OnLoadComplete += (view, success, error) => { isLoaded = true; isLoadFailed = !success; };
		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.LoadingSmall, true);
		webView.Load(url);
		while (!isLoaded) yield return null;
		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
	}

	public bool CanGoBack()
	{
		return webView != null && webView.CanGoBack();
	}

	/// <summary>Web内で戻れたら true（ページの戻るは行わない）</summary>
	public bool GoBackUniWebView()
	{
		if (!CanGoBack()) return false;
		webView.GoBack();
		return true;
	}

	public void SetUniWebViewEnabled(bool isEnabled)
	{
		if (webView == null) return;
		if (isEnabled) webView.Show(); else webView.Hide();
	}

	/// <summary>読み込みに失敗していたら読み直す（アプリ復帰時）</summary>
	public void ReloadIfNeeded()
	{
		if (isLoadFailed) ReloadUniWebView();
	}

	protected void ReloadUniWebView()
	{
		// Cleared first; the next load callback sets it again if the reload fails. It is only set
		// by that callback, so webView exists here.
		isLoadFailed = false;
		webView.Reload();
	}

	protected virtual void OnReceivedMessage(UniWebView view, UniWebViewMessage message)
	{
		// transfer goes to InitApi and is never opened as a page link.
		if (message.path == "transfer") {
			InitApi.Transfer(message.args["code"]);
			return;
		}
		// profile?user_id=1 のように引数は "key=value" のまま LinkUrl に渡す（url があればそれを使う）
		string url = message.args.ContainsKey("url") ? message.args["url"]
			: string.Join("&", message.args.Select(a => a.Key + "=" + a.Value).ToArray());
		PageLinkUtil.Open(new WebViewLink(message.path, url));
	}
}
