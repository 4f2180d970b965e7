/*
 * Static wrappers for the "init/" endpoints. Transfer is the one with its own callback: on success
 * it stores the returned key, reports the code to "init/transferred", and sends the user back to
 * the title scene.
 */
using UnityEngine;
using JsonFx.Json;

public class InitApi
{
	public static Coroutine<Data> Reload(WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("init/reload", ApiCommon.CreateParam(), cb);
	}

	public static Coroutine<Data> Master(WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("init/master", ApiCommon.CreateParam(), cb);
	}

	public static Coroutine<Data> Transfer(string code)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("init/transfer", ApiCommon.CreateParam(
				"code", code
			), data => {
				// Nothing below runs on an error response. The key is saved before Transferred is
				// called, and the coroutine Transferred returns is not kept, so its result is not
				// awaited here. The scene change waits until the alert is closed.
				if (!ApiCommon.HasError(data)) {
					WhSingletonMonoBehaviour<WebViewManager>.Instance.HideCurrentPageWebView();
					Setting.User.UserKey = data["key"].ToString();
					Transferred(code);
					WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("引き継ぎが成功しました。\nタイトル画面でスタートを押すとゲームが開始されます。", () => {
						WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("Title", "Prefab/Page/TitlePage");
					});
				}
				return null;
			});
	}

	public static Coroutine<Data> Transferred(string code, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("init/transferred", ApiCommon.CreateParam(
				"code", code
			), cb);
	}

	public static Coroutine<Data> Resume(WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("init/resume", ApiCommon.CreateParam(), cb);
	}
}
