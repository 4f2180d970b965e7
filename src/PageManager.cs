/*
 * Drives page changes within a scene and across scenes. Go, GoScene and Back set isLoading,
 * disable the footer back button and hide the page web view. They then run a coroutine that asks
 * the target prefab's BeforeInit whether to proceed, builds or reuses the page object, runs Init
 * and CreateBG, swaps root visibility, records history and finishes in afterGo. _NowBasePage holds
 * the shown page and _NextBasePage the one being built, so GetCurrentPageObject returns the
 * incoming page mid-transition. The last entry in pageHistories is the page now shown, which is
 * why Back removes it before reading its target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページの遷移を担当
/// </summary>
/// <remarks>
/// - 画面遷移には必ずこのマネージャを介すること
/// - 通常の使用方法
/// PageManager.Instance.Go("PageName", PageManager.ANIME.Black);
/// - 引数を渡す場合
/// PageManager.Instance.Go("PageName", PageManager.ANIME.Black, new Hashtable{{"key1", "param1"}, {"key2", "param2"}});
/// - 過去に遡る場合
/// PageManager.Instance.Back();
/// </remarks>
public class PageManager : WhSingletonMonoBehaviour<PageManager>
{
	/// <summary>
	/// シーン遷移方法
	/// </summary>
	public enum ANIME{
		/// <summary>
		/// 黒背景表示しながら遷移
		/// </summary>
		Black,
		/// <summary>
		/// スライドしながら遷移
		/// </summary>
		SlideLeft,
		/// <summary>
		/// スライドしながら遷移
		/// </summary>
		SlideRight
	}
	/// <summary>
	/// None reuses an existing page object, and any other value makes FindOrCreatePage destroy and
	/// rebuild it. Within a scene ForcePage and Force act alike. Only GoScene tells them apart:
	/// Force reloads the scene even when it is already loaded.
	/// </summary>
	public enum REFRESH_TYPE{
		/// <summary>
		/// リフレッシュをスキップ
		/// </summary>
		None,
		/// <summary>
		/// Page のみ強制リフレッシュ
		/// </summary>
		ForcePage,
		/// <summary>
		/// 強制リフレッシュ
		/// </summary>
		Force,
	}
	
	/// <summary>
	/// 現在表示しているページ名
	/// </summary>
	public static string _PageName;
	/// <summary>
	/// RootPanel
	/// </summary>
	private GameObject rootPanel;
	
	/// <summary>
	/// 次のページ
	/// </summary>
	private BasePage _NextBasePage;
	/// <summary>
	/// 現在のページ
	/// </summary>
	private BasePage _NowBasePage;
	/// <summary>
	/// 画面を遷移する際のエフェクト
	/// </summary>
	private TransitionEffect transitionEffect;
	/// <summary>
	/// SlideRoot
	/// </summary>
	private GameObject slideRoot;
	/// <summary>
	/// ロード中かどうか
	/// </summary>
	private bool isLoading;
	/// <summary>
	/// 遷移履歴管理
	/// </summary>
	private List<pageHistory> pageHistories = new List<pageHistory>();

	/// <summary>
	/// 現在のページ名
	/// </summary>
	/// <value>The current name of the page.</value>
	public static string CurrentPageName { get; set; }

	/// <summary>
	/// RootPanel
	/// </summary>
	/// <value>The root panel.</value>
	private GameObject RootPanel
	{
		// Looks up the object tagged RootPanel on first use, and again whenever Unity's null check
		// reports the cached one destroyed. Newly built pages are parented under it.
		get
		{
			if (rootPanel == null)
			{
				rootPanel = GameObject.FindWithTag("RootPanel").gameObject;
			}
			return rootPanel;
		}
	}
	
	/// <summary>
	/// TransitionEffect
	/// </summary>
	/// <value>The transition effect.</value>
	private TransitionEffect TransitionEffect
	{
		get
		{
			if (transitionEffect == null)
			{
				// Found once and cached for the Show and Hide calls that ChangeSceneCoroutine
				// makes around a scene load.
				var found = GameObject.FindObjectOfType<TransitionEffect>();
				transitionEffect = found.GetComponent<TransitionEffect>();
			}
			return transitionEffect;
		}
	}
	
	/// <summary>
	/// SlideRoot
	/// </summary>
	/// <value>The slide root.</value>
	private GameObject SlideRoot
	{
		get
		{
			if (slideRoot == null)
			{
				slideRoot = GameObject.FindWithTag("SlideRoot").gameObject;
			}
			return slideRoot;
		}
	}

	#region 内部処理
	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// 画面遷移先のページを取得する
	/// </summary>
	/// <param name="pageName">Page name.</param>
	/// <param name="refreshType">Refresh type.</param>
	private GameObject FindOrCreatePage(string pageName, REFRESH_TYPE refreshType) {
		// Looks first for an object with the full name, then for the part after the last '/'. For
		// example, "Prefab/Page/GachaPage" falls back to "GachaPage". Any refreshType other than
		// None throws away what was found, so a fresh instance is built from the prefab.
		GameObject pageObject = GameObject.Find(pageName);
		
		if (pageObject == null) {
			var spritPageName = new List<string>(pageName.Split(new char[]{'/'}));
			var pageNameEnd = spritPageName[spritPageName.Count - 1];
			pageObject = GameObject.Find(pageNameEnd);
		}
			
		if (refreshType != REFRESH_TYPE.None) {
			// Unity's Destroy only takes effect at the end of the frame, so the reference is
			// cleared by hand instead of being null-checked.
			Destroy(pageObject);
			pageObject = null;
		}
		if (pageObject == null) {
			pageObject = CreateNewPage(pageName);
		}
		return pageObject;
	}
	#endregion
	
	/// <summary>
	/// 現在のページのオブジェクトを返す
	/// </summary>
	/// <returns>現在のページのオブジェクト</returns>
	/// <remarks>非同期で画面遷移している場合は遷移中の画面が返ってくる</remarks>
	public GameObject GetCurrentPageObject() {
		if (_NextBasePage != null) {		// 非同期で画面遷移中のとき
			return _NextBasePage.gameObject;
		} else if (_NowBasePage != null) {	// 画面遷移が終わっているとき
			return _NowBasePage.gameObject;
		} else {
			return null;
		}
	}
	
	/// <summary>
	/// 同じシーン内で画面遷移を行う
	/// </summary>
	/// <param name="pageName">Page name.</param>
	/// <param name="anime">Anime.</param>
	/// <param name="param">Parameter.</param>
	/// <param name="refreshType">Refresh type.</param>
	/// <param name="clearHistory">Clear history.</param>
	/// <param name="addHistory">Add history.</param>
    public Coroutine Go(string pageName, ANIME anime = ANIME.Black
                        ,System.Collections.Hashtable param = null
                        , REFRESH_TYPE refreshType = REFRESH_TYPE.Force
                        , bool clearHistory = false
                        , bool addHistory = true) {
		// 現在と同じページへの遷移を抑制する
		if (pageName.Equals(CurrentPageName) && refreshType == REFRESH_TYPE.None) {
			return null;
		} else if (pageName.Equals(CurrentPageName)) {
			// With a refresh, a request for the page already shown still goes ahead and rebuilds
			// it in place.
			Debug.LogWarning("同じページに遷移します");
		}

        // The back button stays disabled and isLoading stays true until afterGo or a BeforeInit
        // veto restores them.
        CommonFooterCtrl.SetBackButtonDisabled();

		var webViewManager = WhSingletonMonoBehaviour<WebViewManager>.Instance;

		webViewManager.HideCurrentPageWebView();
        isLoading = true;
		// From here on param is never null, so later stages can index it directly.
		if(param == null) param = new System.Collections.Hashtable(){};
		
		// MonoBehavior で StartCoroutine しているため、
		// Go を実行したオブジェクトが破棄されている際に遅延実行後に
		// エラーになる可能性がある。が、それは十分許容できると判断。
		return StartCoroutine(changePageCoroutine(pageName, param, refreshType, clearHistory , addHistory));
	}

    public Coroutine GoScene(string sceneName ,string pageName, System.Collections.Hashtable param = null
                             , REFRESH_TYPE refreshType = REFRESH_TYPE.Force
                             , bool clearHistory = false
                             , bool addHistory = true) {
		// Inside the already loaded scene, any refreshType but Force becomes an in-scene Go with
		// the Black animation. Force, or a different scene, takes the full scene load below.
		if (refreshType != REFRESH_TYPE.Force && Application.loadedLevelName.Equals(sceneName)) {
			return Go(pageName, ANIME.Black, param , refreshType, clearHistory, addHistory);
		}

		// 現在と同じページへの遷移を抑制する
		if (pageName.Equals(CurrentPageName)) {
			Debug.LogWarning("同じシーンに遷移します");
		}

        CommonFooterCtrl.SetBackButtonDisabled();

		var webViewManager = WhSingletonMonoBehaviour<WebViewManager>.Instance;

		webViewManager.HideCurrentPageWebView();
        isLoading = true;
		// param may still be null here; ChangeSceneCoroutine replaces it with an empty table.
		return StartCoroutine(ChangeSceneCoroutine(sceneName, pageName, param, clearHistory , addHistory));		
	}
	
	/// <summary>
	/// ひとつ前の画面に戻る
	/// </summary>
	/// <remarks>画面遷移履歴が無い場合は何もしない</remarks>
	public Coroutine Back(ANIME anime = ANIME.Black, System.Collections.Hashtable param = null, REFRESH_TYPE refreshType = REFRESH_TYPE.None) {
		if (!this.CanGoBack()) {
			return null;
		}

        CommonFooterCtrl.SetBackButtonDisabled();
        // Web表示をひっこめる
        var webViewManager = WhSingletonMonoBehaviour<WebViewManager>.Instance;

		webViewManager.HideCurrentPageWebView();
        isLoading = true;

        // 履歴は、進む時の状況を保存しているため、その1つ前の履歴を参照
        pageHistory history;
        // The last entry is the current page, so it is removed and the new last entry becomes the
        // target. Entries naming the page shown are also dropped while more than one remains.
        // Example: [Home, List, Detail] on Detail leaves [Home, List] and goes to List, which
        // stays as the last entry because the transition below adds no history.
        do {
        	// 不要かもしれないが、掃除
			pageHistories.RemoveAt(pageHistories.Count-1);
            history = pageHistories[pageHistories.Count-1];
        } while(CanGoBack() && CurrentPageName.Equals(history.pageName));        	// 同じ画面だったら、さらに1つ戻す

        var pageName = history.pageName;
        var sceneName = history.sceneName;
        // Without an explicit param, the target gets the same table it was first opened with.
        if(param == null)param = history.param;
        
		if (Application.loadedLevelName.Equals(sceneName)) {
			// isBack makes the page being left get destroyed instead of hidden.
			return StartCoroutine(changePageCoroutine(pageName, param, refreshType, false , false,true));
		} else {
			return StartCoroutine(ChangeSceneCoroutine(sceneName, pageName, param , false , false));
		}
	}
	
	/// <summary>
	/// Go メソッド発行後の処理
	/// </summary>
	private void afterGo(System.Collections.Hashtable param)
	{
		// Reached only on a completed transition; aborted transitions restore isLoading and the
		// back button themselves.
		CommonFooterCtrl.UpdateBackButtonActive();
		// 次の画面に切り替え
		if (_NextBasePage != null) {
			// The page built by the coroutine becomes current. Its BGM starts and its AfterInit
			// runs as a separate coroutine that is not awaited.
			_NowBasePage = _NextBasePage;
			_NowBasePage.StartBGM();
			StartCoroutine(_NextBasePage.AfterInit(param));
			_NextBasePage = null;
		}

		Debug.Log("finished change page >> " + CurrentPageName);
		isLoading = false;

		var webViewManager = WhSingletonMonoBehaviour<WebViewManager>.Instance;
		webViewManager.ShowCurrentPageWebView();
	}

	/// <summary>
	/// 画面遷移処理のコルーチン化
	/// </summary>
	private IEnumerator changePageCoroutine(string nextPageName, System.Collections.Hashtable param, REFRESH_TYPE refreshType , bool clearHistory, bool addHistory ,bool isBack = false)
	{
		// The BlockManager overlay stays up for the whole transition. A completed change calls
		// Hide, and a veto calls HideAll.
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

		if (GameObject.Find(nextPageName) == null) {
			// 無ければ強制リフレッシュ
			refreshType = REFRESH_TYPE.Force;
		}
		
		bool calledStartExit = false;
		if (refreshType != REFRESH_TYPE.None) {
			if(param == null) param = new Hashtable() {};
			// リソースを非同期ロードせずに、取得できるものはそちらから取得（インスタンスは作られない）
			GameObject obj = ResourceUtil.LoadPrefab(nextPageName);
			// BeforeInit runs on the prefab's component before any instance exists. Its bool
			// result decides whether the transition happens at all.
			BasePage basePage  = obj.GetComponent<BasePage>();

            var coroutine = MonoBehaviorExt.StartCoroutine<bool>(this, basePage.BeforeInit(param));
            yield return coroutine.Wait;
            bool willChangePage = coroutine.Value;

			// On a veto the current page stays. The overlay, isLoading and the back button are
			// restored here because afterGo is never reached.
			if(!willChangePage) {
				WhSingletonMonoBehaviour<BlockManager>.Instance.HideAll();
				isLoading = false;
				CommonFooterCtrl.UpdateBackButtonActive();
				// The webview page is re-initialized because Go hid its web view before the veto.
				if (_NowBasePage != null && _NowBasePage.IsWebViewPage) {
					StartCoroutine(_NowBasePage.AfterInit(param));
				}
				yield break;	// BeforeInit で false を返却すると遷移を中止できる
			}

			PopupManager.Instance.DestroyAllPopup();

			if (_NowBasePage != null) {
				_NowBasePage.StartExit(); // Destroy で Exit が呼ばれると時機的に他メソッドと衝突するため、早めに呼んでおく
				calledStartExit = true;
			}
			
			// 未使用リソースの削除
 			yield return Resources.UnloadUnusedAssets();
			
			// Init and then CreateBG are awaited in order before the new page's root is shown.
			GameObject nextPageObj = FindOrCreatePage(nextPageName, refreshType);
			_NextBasePage = nextPageObj.GetComponent<BasePage>();

			yield return StartCoroutine(_NextBasePage.Init(param));
			yield return StartCoroutine(_NextBasePage.CreateBG());	// 背景を設定
        } else {
            // リフレッシュしない場合でもダイアログをすべて削除する
            GameObject nextPageObj = FindOrCreatePage(nextPageName, refreshType);
            // Without a refresh the existing object is reused as it is: no BeforeInit, Init or
            // CreateBG runs on it.
            _NextBasePage = nextPageObj.GetComponent<BasePage>();

            PopupManager.Instance.DestroyAllPopup();

			// 未使用リソースの削除
 			yield return Resources.UnloadUnusedAssets();
        }
        
		if (!calledStartExit && _NowBasePage != null) {	// 前画面の終了処理
			_NowBasePage.StartExit(); 
		}

		if (clearHistory) ClearHistory();
		// History records the scene loaded now, since this coroutine never changes scenes.
		// AddHistory skips a page equal to the last entry.
		if (addHistory) AddHistory(Application.loadedLevelName, nextPageName,param);

		// ページの並びを変える
		_NextBasePage.ShowRoot();
		if (_NowBasePage != null) {
			// Going back destroys the page being left, so visiting it again rebuilds it. Going
			// forward only hides it, so a later Go with None can show the same object again.
			if (isBack) {
				Destroy(_NowBasePage.gameObject);
				_NowBasePage = null;
			} else {
				yield return null; 	// ここで遅延実行を挟まないとイベント UI が消えるようだ
				_NowBasePage.HideRoot();
			}
		}

		// 強制リフレッシュチェック

		bool _forceRefleshCheck = ForceRefleshCheck(CurrentPageName , nextPageName);
        		
		// CurrentPageName still names the previous page when ForceRefleshCheck runs just above. It
		// changes only here, right before afterGo.
		CurrentPageName = nextPageName;
        WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		// 画面遷移後処理
		afterGo(param);
		
		// Every completed in-scene transition either sets or clears the footer flag, so the flag
		// reflects only the latest pair of pages.
		if(_forceRefleshCheck == true)
		{
			CommonFooterCtrl.SetBackPageForceInitOnce();	
		}else
		{
			CommonFooterCtrl.ResetBackPageForceInitOnce();
		}
		
		// 未使用リソースの削除
		yield return Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// 強制リフレッシュチェック
	/// </summary>
	/// <returns>true:する　false:しない</returns>
	private bool ForceRefleshCheck(string _CurrentPageName , string _nextPageName)
	{
		// Only exact string pairs match: GachaPage or PowerupPage followed by PresentPage gives
		// true. Any other pair, including the reverse order, gives false.
		if(_CurrentPageName == "Prefab/Page/GachaPage" && _nextPageName == "Prefab/Page/PresentPage")
		{
			return true;
		}
		
		if(_CurrentPageName == "Prefab/Page/PowerupPage" && _nextPageName == "Prefab/Page/PresentPage")
		{
			return true;
		}
		
		return false;
	}

	private IEnumerator ChangeSceneCoroutine(string sceneName, string pageName, System.Collections.Hashtable param , bool clearHistory , bool addHistory)
	{
		// The caller's table is changed in place: both BeforeInit value keys are set to null, so
		// values from an earlier change are not passed on.
		if(param == null) param = new Hashtable() {};
		param ["ParamKeyBeforeInitValue"] = null;
        param ["ParamKeyBeforeInitValue2"] = null;
        Debug.Log("start change scene >> " + sceneName);

        WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		
		// シーン遷移前エフェクト出力
		yield return TransitionEffect.Show();

		GameObject obj = ResourceUtil.LoadPrefab(pageName);
		BasePage basePage  = obj.GetComponent<BasePage>();

        var coroutine = MonoBehaviorExt.StartCoroutine<bool>(this, basePage.BeforeInit(param));
        yield return coroutine.Wait;
        bool willChangePage = coroutine.Value;

		if(!willChangePage) {
			// Without ParamKeyIsRedirect the veto fully undoes the start: the effect is hidden,
			// the overlay cleared, isLoading and the back button restored, and the web view shown
			// again. With the key, the transition effect stays up and only one overlay Hide is
			// done.
			if (!param.ContainsKey("ParamKeyIsRedirect")) {
				yield return TransitionEffect.Hide();
				WhSingletonMonoBehaviour<BlockManager>.Instance.HideAll();
				isLoading = false;
				CommonFooterCtrl.UpdateBackButtonActive();
				WhSingletonMonoBehaviour<WebViewManager>.Instance.ShowCurrentPageWebView();
			} else {
				// リダイレクト時は、 BlockManagerだけ続けて使用する
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
			}
			yield break;	// BeforeInit で false を返却すると遷移を中止できる
		}

		PopupManager.Instance.DestroyAllPopup();
		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.ReleaseStampAtalases();

		if (_NowBasePage != null) {
			_NowBasePage.StartExit(); // Destroy で Exit が呼ばれると時機的に他メソッドと衝突するため、早めに呼んでおく
		}
		
		// Passing through the ConfirmResourcesUnload scene first leaves the old scene's assets
		// unreferenced. That lets the texture clear and UnloadUnusedAssets between the two loads
		// release them before the target scene loads.
		yield return StartCoroutine(ApplicationUtil.LoadLevelAsyncWithCoroutine("ConfirmResourcesUnload"));
		
		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.ClearAllTextureMemory();
		
		yield return Resources.UnloadUnusedAssets();
		
		yield return StartCoroutine(ApplicationUtil.LoadLevelAsyncWithCoroutine(sceneName));
		
		yield return Resources.UnloadUnusedAssets();
		
		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.ClearAllTextureMemory();
		
		// With None, a page object already present in the new scene is reused; otherwise one is
		// built from the prefab.
		GameObject nextPageObj = FindOrCreatePage(pageName, REFRESH_TYPE.None);
		_NextBasePage = nextPageObj.GetComponent<BasePage>();
		yield return StartCoroutine(_NextBasePage.Init(param));	// 次の画面から必要な変数を取得するなど初期化
		yield return StartCoroutine(_NextBasePage.CreateBG());	// 画像貼付け

		// ページの並びを変える
		_NextBasePage.ShowRoot();
		if (_NowBasePage != null) {
			_NowBasePage.HideRoot();
		}

		// シーン遷移後エフェクト表示
        yield return TransitionEffect.Hide();

		// Unlike an in-scene change, no ForceRefleshCheck is made here, and the footer flag is
		// left as it was.
		CurrentPageName = pageName;

        if(clearHistory) ClearHistory();
        if(addHistory) AddHistory(Application.loadedLevelName, pageName, param);

        WhSingletonMonoBehaviour<BlockManager>.Instance.HideAll();
		afterGo(param); // 画面遷移後処理
		WhSingletonMonoBehaviour<AudioManager>.Instance.DestoryCachedSE();
		Debug.Log("finished change scene >> " + sceneName);
	}
	
	/// <summary>
	/// 画面遷移処理中かどうか
	/// </summary>
	public bool IsLoading() {
		// True from the start of Go, GoScene or Back until afterGo or a BeforeInit veto clears it.
		// The early null returns never set it.
		return isLoading;
	}
	
	/// <summary>
	/// 遷移履歴に追加
	/// </summary>
	/// <param name="sceneName"></param>
	/// <param name="pageName"></param>
	/// <param name="param"></param>
	private void AddHistory(string sceneName, string pageName, System.Collections.Hashtable param) {
		// A page equal to the last entry is not stored again, and entries are only ever removed
		// from the end. So history never holds two equal neighbours. The Hashtable is kept by
		// reference, so later changes to it carry into Back.
		if (pageHistories.Count == 0
			|| ! pageName.Equals(pageHistories[pageHistories.Count - 1].pageName)) {			// 同じ画面だったら何もしない
			pageHistory history;
			history.sceneName = sceneName;
			history.pageName = pageName;
			history.param = param;
			pageHistories.Add(history);
		}
	}
	
	/// <summary>
	/// 前の画面に戻れるかどうか
	/// </summary>
	public bool CanGoBack() {
		// At least two entries are needed because the last one is the page now shown.
		return pageHistories != null && pageHistories.Count > 1;
	}
	
	/// <summary>
	/// One arrival: the scene loaded at the time, the page name, and the param the page was opened
	/// with.
	/// </summary>
	private struct pageHistory{
		public string sceneName;
		public string pageName;
		public System.Collections.Hashtable param;
	}
	
	/// <summary>
	/// Pageを作成
	/// </summary>
	private GameObject CreateNewPage(string pageName) {
		GameObject prefab = ResourceUtil.LoadPrefab(pageName);
		GameObject pageObject = Instantiate(prefab) as GameObject;
		pageObject.transform.parent = RootPanel.transform;
		pageObject.transform.localPosition = new Vector3(720f, 0f, 0f);
		pageObject.transform.localScale = new Vector3(1f, 1f, 1f);
		// The instance gets the full pageName, which is the first name FindOrCreatePage searches
		// for.
		pageObject.name = pageName;
		return pageObject;
	}

	/// <summary>
	/// 遷移履歴を削除する
	/// </summary>
    private void ClearHistory() {
        pageHistories.Clear();
    }
}
