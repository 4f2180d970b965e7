using System;
using System.Collections;
using System.Collections.Generic;
using MiniMessagePack;
using UnityEngine;

/// <summary>
/// サーバーAPI通信の基底. リクエストは一件ずつ送り, 待ちの中では HIGH が LOW より先に出る.
/// </summary>
public class WhNetworkApiManagerBase<T> : WhSingletonMonoBehaviour<T> where T : MonoBehaviour
{
	public static class API_PRIORITY_TYPE
	{
		public const int LOW = 0;
		public const int HIGH = 1;
	}

	const string CONNECTION_ERROR = "通信エラーが発生しました。時間をおいてから再度お試しください。";

	public string Develop1Url, Develop2Url, LocalUrl, StagingUrl, ShareUrl, HomeUrl, GachaUrl, InputUrl, ReleaseUrl;
	public float TIMEOUT_LIMIT_SECONDS = 30f;

	WhConst.UrlType urlType = LocalSetting.IsToReleaseServer ? WhConst.UrlType.Release : WhConst.UrlType.Develop;
	/// <summary>
	/// A request runs only while its ticket is first. Tickets are separate arrays, so identity, not
	/// priority, tells them apart.
	/// </summary>
	readonly List<int[]> queue = new List<int[]>();

	public void ChangeUrlType(WhConst.UrlType type)
	{
		urlType = type;
	}

	public string UrlBase()
	{
		string url = null;
		switch (urlType) {
		case WhConst.UrlType.Develop: url = Develop1Url; break;
		case WhConst.UrlType.Develop2: url = Develop2Url; break;
		case WhConst.UrlType.Local: url = LocalUrl; break;
		case WhConst.UrlType.Staging: url = StagingUrl; break;
		case WhConst.UrlType.Share: url = ShareUrl; break;
		case WhConst.UrlType.Gacha: url = GachaUrl; break;
		case WhConst.UrlType.Home: url = HomeUrl; break;
		case WhConst.UrlType.InputURL: url = InputUrl; break;
		}
		// A null field, or a type with no case, uses ReleaseUrl.
		return url ?? ReleaseUrl;
	}

	public string WebUrlBase()
	{
		return UrlBase();
	}

	protected virtual string BeforeRequest(string url)
	{
		return url;
	}

	protected virtual Data AfterRequest(WWW www)
	{
		return new ObjectWrapper(new MiniMessagePacker().Unpack(www.bytes));
	}

	public Coroutine<Data> PostApiConnect(string api, Func<WWWForm> form = null, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null, int priority = API_PRIORITY_TYPE.LOW, Hashtable headers = null)
	{
		return this.StartCoroutine<Data>(Connect(api, form ?? ApiCommon.CreateParam(), cb, onError, priority, headers));
	}

	public Coroutine<Data> PostApiConnect(string api, WhCallBack.WhNetworkAPICallback cb, WhCallBack.WhNetworkAPIErrorCallback onError = null, int priority = API_PRIORITY_TYPE.LOW)
	{
		return PostApiConnect(api, null, cb, onError, priority);
	}

	public Coroutine<Data> GetApiConnect(string api, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null, int priority = API_PRIORITY_TYPE.LOW)
	{
		return this.StartCoroutine<Data>(Connect(api, null, cb, onError, priority, null));
	}

	IEnumerator Connect(string api, Func<WWWForm> form, WhCallBack.WhNetworkAPICallback cb, WhCallBack.WhNetworkAPIErrorCallback onError, int priority, Hashtable headers)
	{
		// 順番待ち: HIGH は待っている LOW の前に入る
		var ticket = new int[] { priority };
		// Goes before the first lower-priority ticket, so equal priorities keep arrival order:
		// [H,L,L] plus H gives [H,H,L,L].
		int at = queue.FindIndex(t => t[0] < priority);
		queue.Insert(at < 0 ? queue.Count : at, ticket);
		while (queue[0] != ticket) yield return null;

		var url = UrlBase() + api;
		WWW www = null;
		Exception ex = null;
		try {
			url = BeforeRequest(url);
			// If BeforeRequest or WWW creation throws, www stays null, the wait is skipped and the
			// error is reported.
			www = form == null ? new WWW(url) : new WWW(url, form());
		} catch (Exception e) {
			ex = e;
		}
		// The timeout starts once this request is first in line, not when it was queued.
		var limit = DateTime.Now.AddSeconds(TIMEOUT_LIMIT_SECONDS);
		while (www != null && !www.isDone && DateTime.Now < limit) yield return null;
		// The ticket leaves before the reply is handled, so the next request may start while the
		// callbacks below run.
		queue.Remove(ticket);

		Data data = null;
		if (www != null && !www.isDone) {
			ex = new TimeoutException("timeout: " + url);
		} else if (www != null) {
			try {
				if (www.bytes != null && www.bytes.Length > 0) data = AfterRequest(www);
			} catch (Exception e) {
				ex = e;
			}
			if (!string.IsNullOrEmpty(www.error) && (data == null || !data.HasError())) ex = new Exception(www.error);
			else if (data == null && ex == null) ex = new Exception("empty reply: " + url);
		}
		// Every failure path ends here with data set, so data is never null below.
		if (ex != null) {
			Debug.LogError(api + ": " + ex.Message);
			data = new ObjectWrapper(new Dictionary<string, object> { { WhConst.ERRORS, new List<object> { CONNECTION_ERROR } } });
		}

		if (data[WhConst.REVIEW] != null) WhSingletonMonoBehaviour<ApplicationManager>.Instance.InReview = data.IsReview();

		var dialog = WhSingletonMonoBehaviour<WhDialogManager>.Instance;
		// Only a bool true suppresses the dialog, and only for plain errors; stop alerts always
		// show.
		bool ignoreAlert = headers != null && headers["ignoreAlert"] is bool && (bool)headers["ignoreAlert"];
		var stop = data.IsMaintenance() ? data[WhConst.MAINTENANCE] : data.IsForceUpdate() ? data[WhConst.FORCE_UPDATE] : data[WhConst.DIRTY];
		if (data.IsMaintenance() || data.IsForceUpdate() || stop != null) {
			// メンテナンス・強制アップデート・改ざん検知はメッセージを出してタイトルへ
			var msg = stop == null ? null : stop.IsArray() ? stop[0].ToString() : stop.ToString();
			// No message, or the text True, shows the generic connection error.
			dialog.ShowAlertDialog(string.IsNullOrEmpty(msg) || msg == "True" ? CONNECTION_ERROR : msg, () =>
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(WhConst.SCENE_NAME_TITLE, "Prefab/Page/TitlePage", null, PageManager.REFRESH_TYPE.Force, true));
			// 呼び出し元には失敗として返す (ApiCommon.HasError で止まる)
			data = new ObjectWrapper(new Dictionary<string, object> { { WhConst.ERRORS, new List<object> { msg ?? CONNECTION_ERROR } } });
			// cb is never called on an error path; onError finishes before data is yielded as the
			// result.
			if (onError != null) yield return onError(data, ex);
		} else if (data.HasError()) {
			if (!ignoreAlert) dialog.ShowAlertDialog(string.Join("\n", data.Errors().ToArray()));
			if (onError != null) yield return onError(data, ex);
		} else if (cb != null) {
			yield return cb(data);
		}
		yield return data;
	}

	public Coroutine<AssetBundleOrError> RequestAssetBundle(string name, int version, WhLoading.LoadingType loadingType = WhLoading.LoadingType.Loading)
	{
		return this.StartCoroutine<AssetBundleOrError>(LoadAssetBundle(name, version, loadingType));
	}

	IEnumerator LoadAssetBundle(string name, int version, WhLoading.LoadingType loadingType)
	{
		if (loadingType != WhLoading.LoadingType.None) WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(loadingType);
		// Served from the cache only for the same name and version.
		var www = WWW.LoadFromCacheOrDownload(UrlBase() + "asset_bundle/android/" + name, version);
		yield return www;
		if (loadingType != WhLoading.LoadingType.None) WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();

		var ret = new AssetBundleOrError();
		if (!string.IsNullOrEmpty(www.error)) ret.Error = www.error;
		else if ((ret.AssetBundle = www.assetBundle) == null) ret.Error = "アセットの読み込みに失敗しました: " + name;
		yield return ret;
	}
}

public class AssetBundleOrError
{
	public AssetBundle AssetBundle;
	public string Error;
}
