/*
 * A splash screen controller whose Start runs two independent coroutines. One checks for and
 * fetches Android APK expansion files; the other loads the language asset bundles, initialises
 * localization and then switches to the home scene. The scene change does not wait for the
 * expansion coroutine. The screen stays up for at least _ChangeMinSeconds, measured from the start
 * of the bundle load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WhSplashCtrl : MonoBehaviour
{
	const string TAG = "WhSplashCtrl";



	/// <summary>
	/// The minimum number of seconds DownloadAssetBundle takes before the scene change. It is
	/// public, so it can be set in the inspector.
	/// </summary>
	public float _ChangeMinSeconds = 2.0f;


	//-----------------------------------------------------------
	// ○ ライフサイクル
	void Start()
	{
		StartCoroutine(DownloadApkExpansions());
		StartCoroutine(DownloadAssetBundle());



	}



	//-----------------------------------------------------------
	// ○ 画面遷移

	private IEnumerator DownloadAssetBundle()
	{
		float startTime = Time.realtimeSinceStartup;

		string[] textAssetNames = {
									"P_English",
									"P_Japanese"
								  };

		// 特定のアセットバンドルを取得
		yield return StartCoroutine(WhSingletonMonoBehaviour<WhAssetBundleManager2>.Instance.LoadAssetBundleCoroutine(textAssetNames));


		// AssetBundleからTextAssetをロードし言語情報を読み込みます
		TextAsset txtEn = WhSingletonMonoBehaviour<WhAssetBundleManager2>.Instance.GetLoadedAsset<TextAsset>("P_English", "P_English");
		TextAsset txtJa = WhSingletonMonoBehaviour<WhAssetBundleManager2>.Instance.GetLoadedAsset<TextAsset>("P_Japanese", "P_Japanese");
		// Localization switches to the bundle data only when both text assets loaded; otherwise it
		// is not initialised here.
		if (txtEn != null && txtJa != null)
		{
			// AssetBundleにある言語情報で初期化する
			WhSingletonMonoBehaviour<WhLocalizeManager>.Instance.InitLocalization(true);
		}


		// AssetBundleで取得したデータをアンロード
		WhSingletonMonoBehaviour<WhAssetBundleManager2>.Instance.DestroyAssetBundle(textAssetNames,false);


		float betweenTime = Time.realtimeSinceStartup - startTime;
		// For example, if loading took 0.5 s with the default 2.0 s, it waits a further 1.5 s, and
		// a load slower than 2.0 s does not wait at all.
		if (betweenTime < _ChangeMinSeconds)
		{
			yield return new WaitForSeconds(_ChangeMinSeconds - betweenTime);
		}




		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/HomeQuestPage", null, PageManager.REFRESH_TYPE.Force, false, true);
	}

	private IEnumerator DownloadApkExpansions()
	{
		// GooglePlay以外では主ファイルのパスは返ってこない
		if (!GooglePlayDownloader.RunningOnAndroid())
		{
			yield break;
		}
		

		// APKの拡張ファイルパスを取得 GooglePlayにある特定の端末のライセンス情報を確認し対応した情報を返してくれます
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		if ( expPath == null )
		{
			yield break;
		}


		// 主ファイルパスを取得
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);


		// パッチファイルの更新確認
		string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

		
		// パッチファイルが存在しない場合は、主ファイルと共にパッチファイルを取得する
		if (mainPath == null || patchPath == null) 
		{
			yield return StartCoroutine(FetchApkExpantion());
		}
		
		yield return null;
	}

	private IEnumerator FetchApkExpantion()
	{
		//Downloader開始

		GooglePlayDownloader.FetchOBB();
		// FetchOBB is called directly, and this coroutine then yields a single frame.
		yield return true;
	}
}
