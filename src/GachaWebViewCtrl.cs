/*
 * Handles messages sent from the gacha web page. A "gacha" message triggers a draw request through
 * GachaApi, and its result either opens the gacha effect scene or goes straight back to the gacha
 * page with the result URL. OnReceivedMessage hands every message to the checkRecivedMessage
 * coroutine, which forwards other paths to the base WebViewCtrl handler. On a successful draw,
 * ShowGachaEffect builds the effect parameters and loads any asset bundle the chosen effect type
 * needs. SkipGachaEffect is the fallback when skipping is requested or a bundle cannot be found or
 * loaded, and a failed draw reloads the web view instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaWebViewCtrl : WebViewCtrl
{
	private AssetBundle m_AssetBundle;
	private UnityAsset	m_UnityAsset;

    // UniWebViewInterfaceのOnReceivedMessageを上書き
    protected override void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        // 非同期に処理する
        StartCoroutine(checkRecivedMessage(webView, message));
    }

    /// <summary>
    /// 受信メッセージチェック
    /// </summary>
    private IEnumerator checkRecivedMessage(UniWebView webview, UniWebViewMessage message)
    {
        // Only the exact path "gacha" is handled here. The gacha_id argument is required and must
        // parse as an int, while skipped is optional and defaults to false.
        if (string.Equals(message.path, "gacha"))
        {
            yield return null;
            Debug.Log(int.Parse(message.args["gacha_id"]));
            Gacha gacha = Gacha.Find(int.Parse(message.args["gacha_id"]));
			//スキップ判定
			bool isSkipped = false;
			// bool.Parse accepts only the text true or false, in any letter case.
			if (message.args.ContainsKey("skipped") ) {
				isSkipped = bool.Parse(message.args["skipped"]) ;
			}

            // ガチャAPIリクエスト
            GachaApi.lots(message.args, (Data data) =>
                {
                    // URL
                    string url = data["url"].ToString();

                    // 演出再生
					if ( isSkipped ) {
                    	// The success callback receives the draw response, and its url field is
                    	// the result page handed on in both branches.
                    	SkipGachaEffect(url);
					}
					else {
                    	StartCoroutine(ShowGachaEffect(url,data,gacha));
					}
                    

                    return null;
                },
                (Data Data,System.Exception e) =>
                {
                    // A failed draw request reloads the web view, and no effect or gacha page is
                    // opened.
                    ReloadUniWebView();
                    return null;
                });

        }
        // 上記以外
        else
        {
            // Messages with any other path keep the base WebViewCtrl behaviour.
            base.OnReceivedMessage(webview, message);
        }
    }

    // ぐるぐるガチャ画面起動
    private IEnumerator ShowGachaEffect(string resultUrl,Data data ,Gacha gacha)
    {
        // 1) 結果ページ URLを渡す
        var resultParam = new Hashtable();
        resultParam["UrlString"] = resultUrl;
        // The result URL is registered as parameters for the GachaEffect scene ahead of the
        // GoScene call at the end of this coroutine.
        WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("GachaEffect", resultParam);



        // 2) 演出ページ
        var unitList = new List<IUnit>();
        // Each lot is expanded into one entry per unit of its amount. For example, a lot with
        // amount 3 and unit_id 12 adds Unit.Find(12) three times, so the list length equals the
        // total amount across all lots.
        foreach (Data lot in data["lots"]) {
            int amount = int.Parse (lot ["amount"].ToString ());
            for (int i = 0; i < amount; i++) {
                unitList.Add (Unit.Find(int.Parse (lot ["unit_id"].ToString ())));
            }
        }

        var effectParam = new Hashtable();
        var gachaParam = new GachaEffectPage.Param();
        gachaParam.Init(gacha, unitList);
		//パネル,スクラッチ一緒のときは部分一致で取る
		Gacha.FUNC func = gacha.FuncEnum;
		// Each key present in the response overrides the gacha's own type, and later checks win. A
		// response carrying both panel_gacha and stamp_gacha therefore ends as Stamp.
		if ( data["panel_gacha"] != null ) {
			func = Gacha.FUNC.Panel ;
		}
		if ( data["scratch_gacha"] != null ) {
			func = Gacha.FUNC.Scratch ;
		}
		if ( data["wonder_gacha"] != null ) {
			func = Gacha.FUNC.Wonder ;
		}
		if ( data["lottery_gacha"] != null ) {
			func = Gacha.FUNC.Lottery ;
		}
		if ( data["dart_gacha"] != null ) {
			func = Gacha.FUNC.Dart ;
		}
		if ( data["stamp_gacha"] != null ) {
			func = Gacha.FUNC.Stamp ;
		}
		gachaParam.EffectFunc = func ;

        Debug.Log(data);
		//パネル,スクラッチ
		switch (func)
		{
		// Types not listed in this switch get no extra initialisation beyond Init and EffectFunc.
		case Gacha.FUNC.Panel:
			//演出データ
			gachaParam.InitGachaParal(data) ;
			break ;
        case Gacha.FUNC.Wonder:
            gachaParam.InitGachaWonder(data);
            break;
        // Scratch and Lottery request fixed bundle names and numbers, while Dart and Stamp first
        // look up a UnityAsset record and use its file name and version. A missing record or a
        // load error falls back to SkipGachaEffect and ends the coroutine, so the effect scene is
        // not opened.
        case Gacha.FUNC.Scratch:
			//カード演出に使うAssetBundle
			Coroutine<AssetBundleOrError> coroutineAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle("gacha_scratch",1);
			yield return coroutineAb.Wait;
			
			var ab = coroutineAb.Value;
			if (ab.Error != null)
			{
				Debug.LogWarning(" ================= AssetBundle Load Error ================= ");
				
				SkipGachaEffect(resultUrl);
				yield break;
			}
			//演出生成に使うAssetBundle
			gachaParam.m_AssetBundle = ab.AssetBundle;
			//演出データ
			gachaParam.InitGachaScratch(data) ;
			break ;
		case Gacha.FUNC.Lottery:
			//カード演出に使うAssetBundle
			Coroutine<AssetBundleOrError> coroutineLotteryAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle("gacha_million",3);
			yield return coroutineLotteryAb.Wait;
			
			var abLottery = coroutineLotteryAb.Value;
			if (abLottery.Error != null)
			{
				Debug.LogWarning(" ================= AssetBundle Load Error ================= ");
				
				SkipGachaEffect(resultUrl);
				yield break;
			}
			//演出生成に使うAssetBundle
			gachaParam.m_AssetBundle = abLottery.AssetBundle;
			//演出データ
			gachaParam.InitGachaLottery(data) ;
			break;
		case Gacha.FUNC.Dart:
			//カード演出に使うAssetBundle
			m_UnityAsset = UnityAsset.FindUnityAssetByAssetBundleType("gacha/gacha_darts");
			if ( m_UnityAsset == null ) {
				Debug.LogWarning(" ================= AssetBundle Nothing ================= ");
				
				SkipGachaEffect(resultUrl);
				yield break;
			}
			Coroutine<AssetBundleOrError> coroutineDartsAb
				= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle(m_UnityAsset.FileName,m_UnityAsset.Version);
			yield return coroutineDartsAb.Wait;
			
			var dartsAb = coroutineDartsAb.Value;
			if (dartsAb.Error != null)
			{
				Debug.LogWarning(" ================= AssetBundle Load Error ================= ");
				
				SkipGachaEffect(resultUrl);
				yield break;
			}
			//演出生成に使うAssetBundle
			gachaParam.m_AssetBundle = dartsAb.AssetBundle;
			//演出データ
			gachaParam.InitGachaDart(data) ;
			break ;
		case Gacha.FUNC.Stamp:
			//カード演出に使うAssetBundle
			m_UnityAsset = UnityAsset.FindUnityAssetByAssetBundleType("gacha/gacha_stamp");
			if ( m_UnityAsset == null ) {
				Debug.LogWarning(" ================= AssetBundle Nothing ================= ");
				
				SkipGachaEffect(resultUrl);
				yield break;
			}
			Coroutine<AssetBundleOrError> coroutineStampAb
					= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle(m_UnityAsset.FileName,m_UnityAsset.Version);
			yield return coroutineStampAb.Wait;
			
			var stampAb = coroutineStampAb.Value;
			if (stampAb.Error != null)
			{
				Debug.LogWarning(" ================= AssetBundle Load Error ================= ");
				
				SkipGachaEffect(resultUrl);
				yield break;
			}
			//演出生成に使うAssetBundle
			gachaParam.m_AssetBundle = stampAb.AssetBundle;
			//演出データ
			gachaParam.InitGachaStamp(data) ;
			break ;
		}


        yield return null;

        // The effect page receives the whole GachaEffectPage.Param under the key Param.
        effectParam.Add("Param", gachaParam);

        // ガチャエフェクトページ起動
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("GachaEffect", "Prefab/Page/GachaEffectPage", effectParam);
    }

	/// <summary>
	/// ガチャをスキップするが、結果だけは演出で出す
	/// </summary>
	private void SkipGachaEffect(string resultUrl)
	{
		var resultParam = new Hashtable();
		resultParam["UrlString"] = resultUrl;

		// Returns to the gacha page with a black transition, passing the result URL under
		// UrlString, the same key ShowGachaEffect uses for the effect scene.
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GachaPage", PageManager.ANIME.Black, resultParam);
	}
}
