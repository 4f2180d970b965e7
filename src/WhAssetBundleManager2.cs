using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------------------------
//
// アセットバンドルロード
//
//-------------------------------------------------------------
public class WhAssetBundleManager2 : WhSingletonMonoBehaviour<WhAssetBundleManager2>
{
	const string TAG = "WhAssetBundleManager2";
	const string AB_EXT = ".unity3d";
	const string AB_LIST_FILE_NAME = "version_info.txt";
	const string AB_HASH_FILE_NAME = "version_hash.txt";
	const string AB_EXCEPTION_SAVE_KEY = "assetbundle_exception_code";
	const string AB_ERROR_RETRY_BTN_CODE = "2000000001";
	const string AB_ERROR_EXIT_BTN_CODE = "2000000002";

	//アセットバンドルバージョンリスト取得
	enum AbListResult
	{
		Wait,					//取得待ち
		Loading,				//取得中
		Success,				//取得済み
		ErrorNetwork,			//ネットワークエラー
		ErrorEncode				//エンコードエラー
	}

	//アセットバンドルパッチファイルハッシュ値取得
	enum AbHashResult
	{
		Wait,					//取得待ち
		Loading,				//取得中
		Success,				//取得済み
		ErrorNetwork,			//ネットワークエラー
	}

	//エラーコード表示用
	enum ErrorTextCode
	{
		e_ErrorDialogTitle				= 2000000000,
		e_RestartTitle					= 2000000080,
		e_RestartText					= 2000000081,
		e_ErrorUrl						= 2000000800,
		e_ErrorAssetBundleVersion		= 2000000803,
		e_ErrorNoAssetBundle			= 2000000804,
		e_ErrorAssetBundleList			= 2000000805,
		e_ErrorLoading					= 2000000806,
		e_ErrorException				= 2000000807
	}

	//URLの種類
	enum UrlType
	{
		Release,			//本番用
		Debug,				//デバッグ用ダウンロード
		EditorDebug			//デバッグ用エディタ内
	}

	Dictionary<string, string> currentAssetBundleVersionDic;

	string DeviceType
	{
		get
		{
			if (_DeviceType == null) {
				#if UNITY_ANDROID && !UNITY_EDITOR
				_DeviceType = "android";
				#elif UNITY_IPHONE && !UNITY_EDITOR
				_DeviceType = "ios";
				#else
				_DeviceType = "android";
					#if UNITY_WEBPLAYER
					_DeviceType = "webplayer";
					#endif // UNITY_WEBPLAYER
				#endif
			}
			return _DeviceType;
		}
	}
	string _DeviceType;

	Coroutine LoadCardFromCache (object texture, Card card, string format)
	{
		return StartCoroutine (loadCardFromCacheImpl (texture, card, format));
	}


	IEnumerator loadCardFromCacheImpl (object texture, Card card, string format)
	{
		while (isLoading) {
			yield return null;
		}

		string rarity = Card.Find (card.EvolOrigin).RarityEnum.ToString ().ToLower ();
		string cardId = card.Id.ToString("D5");
		string evolStep = card.EvolStep.ToString ();
		string AssetBundleName = rarity + "_" + cardId + "_" + evolStep;
		string FileName = "P_" + AssetBundleName + AB_EXT;

		int version = int.Parse (currentAssetBundleVersionDic [FileName]);

		WWW www = WWW.LoadFromCacheOrDownload ("file://" + WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath () + "/asset_bundle/" + DeviceType + "/chara/" + FileName, version);
		isLoading = true;
		yield return www;

		if (www.assetBundle == null) {
			isLoading = false;
			yield break;
		}

		if (texture != null) {
			if (texture is UITexture) {
				UITexture uiTexture = texture as UITexture;
				uiTexture.mainTexture = www.assetBundle.Load (AssetBundleName + "_" + format) as Texture;
			} else if (texture is Material) {
				Material material = texture as Material;
				material.mainTexture = www.assetBundle.Load (AssetBundleName + "_" + format) as Texture;
			}
		}

		www.assetBundle.Unload (false);

		isLoading = false;
	}

	//アセットバンドルマネージャ初期化
	//パッチファイルの整合性確認
	public Coroutine<Data> InitAssetBundleManager ()
	{
		return this.StartCoroutine<Data> (initAssetBundleManagerImpl ());
	}

	IEnumerator initAssetBundleManagerImpl ()
	{
		string version_hash_path = "asset_bundle/" + DeviceType + "/version_hash.txt";
		string version_info_path = "asset_bundle/" + DeviceType + "/version_info.txt";

		if (ES2.Exists (version_info_path)) {
			currentAssetBundleVersionDic = new LazyJSONObject(ES2.LoadDictionary<string, string> (version_info_path)).ToDictionary();
		} else {
			currentAssetBundleVersionDic = new Dictionary<string, string> ();
		}

		Coroutine<Data> coroutine = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.GetApiConnect (version_hash_path, null, null);
		yield return coroutine.Wait;
		Data data = coroutine.Value;

		if (data ["_errors"] != null) {
			yield return data;
			yield break;
		}

		if (ES2.Exists (version_hash_path)) {
			string newVersionHash = data.ToString();
			string oldVersionHash = ES2.Load<string> (version_hash_path);
			if (newVersionHash == oldVersionHash) {
				yield return data;
				yield break;
			}
		}

		string versionHash = data.ToString();

		coroutine = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.GetApiConnect (version_info_path, null, null);
		yield return coroutine.Wait;
		data = coroutine.Value;

		if (data ["_errors"] != null) {
			yield return data;
			yield break;
		}

		Dictionary<string,string> newAbVersionListDic =  new LazyJSONObject(data.ToString(), false).ToDictionary();

		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup ("Prefab/AssetBundle/AssetBundlePopup");
		AssetBundlePopup AbPopup = FindObjectOfType<AssetBundlePopup>().GetComponent<AssetBundlePopup>();

		int cnt = 0;
		foreach (var pair in newAbVersionListDic) {
			cnt++;

			AbPopup.label.text = string.Format("{0} / {1}", cnt, newAbVersionListDic.Count);
			AbPopup.progresbar.value = (float)cnt / (float)newAbVersionListDic.Count;

			string oldVersion;
			currentAssetBundleVersionDic.TryGetValue(pair.Key, out oldVersion);

			if (pair.Value != oldVersion) {

				string remoteCharaRootPath = "";
				string localCharaRootPath = null;
				WWW www = null;

				remoteCharaRootPath = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.UrlBase () + "asset_bundle/" + DeviceType + "/chara/";
				localCharaRootPath = WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath () + "/asset_bundle/" + DeviceType + "/chara/";

				www = new WWW(remoteCharaRootPath + pair.Key);

				//リクエストのタイムアウト処理
				float requestStartTime = Time.time;
				bool isTimeout = false;
				while (!www.isDone) {
					if(Time.time - requestStartTime > WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.TIMEOUT_LIMIT_SECONDS) {
						Debug.Log ("timeout");
						isTimeout = true;
						break;
					}

					yield return 0;
				}

				if (isTimeout || !string.IsNullOrEmpty(www.error)) {
					if (isTimeout) {
						WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError (TAG, "timeout >> " + remoteCharaRootPath);
						yield return new JsonData(new LazyJSONObject("{\"_errors\":\"timeoutが発生しました\"}", false));
						yield break;
					} else if (!string.IsNullOrEmpty(www.error)) {
						WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError (TAG, www.error + " >> " + remoteCharaRootPath);
						yield return new JsonData(new LazyJSONObject("{\"_errors\":\"通信エラーが発生しました\"}", false));
						yield break;
					}
				}

				if(!tryAction(delegate {
					System.IO.Directory.CreateDirectory(localCharaRootPath);
					IOUtil.FileWriteAllBytes (getLocalFilePath (localCharaRootPath, pair.Key), www.bytes);

					currentAssetBundleVersionDic[pair.Key] = pair.Value;
					ES2.Save<string, string>(currentAssetBundleVersionDic,  version_info_path);
				})) {
					yield return new JsonData(new LazyJSONObject("{\"_errors\":\"ファイル保存エラーが発生しました\"}", false));
					yield break;
				}
			}
		}
		currentAssetBundleVersionDic = newAbVersionListDic;
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup (AbPopup.gameObject);

		if (!tryAction(delegate {
			ES2.Save<string>( versionHash, version_hash_path );
		})) {
			yield return new JsonData(new LazyJSONObject("{\"_errors\":\"ファイル保存エラーが発生しました\"}", false));
			yield break;
		}
		yield return data;
	}

	bool tryAction(Action action) {
		try {
			action ();
		} catch (Exception) {
			return false;
		}
		return true;
	}

	//ルートフォルダ内のファイルパスを取得する
	string getLocalFilePath(string rootPath, string fileName) {
		string rootFull = System.IO.Path.GetFullPath (rootPath);
		if (!rootFull.EndsWith (System.IO.Path.DirectorySeparatorChar.ToString ()) && !rootFull.EndsWith (System.IO.Path.AltDirectorySeparatorChar.ToString ())) {
			rootFull += System.IO.Path.DirectorySeparatorChar;
		}
		string fileFull = System.IO.Path.GetFullPath (System.IO.Path.Combine (rootFull, fileName));
		if (!fileFull.StartsWith (rootFull, StringComparison.Ordinal)) {
			throw new ArgumentException ("invalid file name >> " + fileName);
		}
		return fileFull;
	}

	#region AssetBundleVersionListパース処理
	IEnumerator LoadAssetBundleVersionListCoroutine()
	{
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "LoadingAssetBundleList() start >> " + Time.time);
		
		// バージョンリストをクリア
		_AbVersionListDic.Clear();
		// テキストロード待ち
		_AbListResult = AbListResult.Loading;
		// ファイルハッシュ取得成功確認
		bool downloadResult = false;
		// テキストファイル読み込み
		yield return StartCoroutine(LoadAssetBundleRequest(AB_LIST_FILE_NAME));
		if(!string.IsNullOrEmpty(_AbVersionListTxtStr)) {
			downloadResult = true;
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "LoadingAssetBundleList success!.");
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, _AbVersionListTxtStr);
		} else {
			WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, "LoadingAssetBundleList() error. no text file >> version_info.txt");
			downloadResult = false;
		}
		
		if(!downloadResult) {
			// JSONファイルダウンロード失敗
			_AbListResult = AbListResult.ErrorEncode;
			yield break;
		}
		
		Dictionary<string, int> parsedList = parseAssetBundleVersionListTxt(_AbVersionListTxtStr);
		if(parsedList == null) {
			_AbListResult = AbListResult.ErrorEncode;
			yield break;
		}
		_AbVersionListDic = parsedList;

		_AbListResult = AbListResult.Success;

		// ループ抜け用
		yield return 0;

		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "LoadingAssetBundleList() end >> " + Time.time);
	}
	
	Dictionary<string, int> parseAssetBundleVersionListTxt(string txt)
	{
		Dictionary<string, int> _AbVersionListDic = new Dictionary<string, int>();

		string[] VersionListContent = txt.Split(new char[] { ',',' ', '\n'});
		foreach (string row in VersionListContent) {
			string[] line = row.Split(new char[] { ':' });

			if (line.Length == 2) {
				if (line [0].CompareTo("UnityVersion") == 0) {
					continue;
				}

				string file_name = System.IO.Path.GetFileNameWithoutExtension(line [0]);
				if (_AbVersionListDic.ContainsKey(file_name)) {
					WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, "file2version file is found!? >> " + file_name);
					continue;
				}

				try {
					int version = int.Parse(line[1]);
					_AbVersionListDic [file_name] = version;
				} catch (System.Exception ex) {
					WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError (TAG, ex);
					return null;
				}
			}
		}
		return _AbVersionListDic;
	}
	#endregion
	
	#region AssetBundleHashテキスト取得処理
	IEnumerator LoadAssetBundleHashCoroutine()
	{
		bool loadHashSuccess = false;

		_AbHashResult = AbHashResult.Loading;
		yield return StartCoroutine(LoadAssetBundleRequest(AB_HASH_FILE_NAME));
		if(!string.IsNullOrEmpty(_AbHashTxtStr)) {
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "Network Patch Hash. success!.");
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, _AbHashTxtStr);
			loadHashSuccess = true;
		} else {
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "loadPatchHash() error. no text file >> version_hash.txt");
			loadHashSuccess = false;
		}
		
		if(loadHashSuccess == false) {
			_AbHashResult = AbHashResult.ErrorNetwork;
			yield break;
		}
		
		// バージョンリストの不意のリセット確認
		if(string.IsNullOrEmpty(_AbHash)) {
			_AbHash = _AbHashTxtStr;
		} else if(_AbHashTxtStr.CompareTo(_AbHash) == 0) {
			// ファイル変更が無い場合はアセットバンドル再アクセス
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "アセットバンドルバージョンリスト変更なし");
		} else {
			// ファイル変更が発生した場合
			// アセットバンドル読み込みはエラーにせず
			// リスタートダイアログを出力して可否をプレイヤーに聞く
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "アセットバンドルバージョンリスト変更通知!");
			yield return StartCoroutine(ShowRestartDialog());
		}
		_AbHashResult = AbHashResult.Success;
	}
	#endregion

	AssetBundle GetAssetBundleData(string assetName)
	{
		if(_LoadedAssetBundleDic.ContainsKey(assetName)) return _LoadedAssetBundleDic[assetName];
		WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, "このアセットバンドルは読み込まれていません！ >> " + assetName);
		return null;
	}

	public T GetLoadedAsset<T>(string assetName, string objAssetName) where T : UnityEngine.Object
	{
		AssetBundle ab = GetAssetBundleData(assetName);
		if(ab != null) {
			try {
				T ret = ab.Load(objAssetName, typeof(T)) as T;
				return ret;
			} catch(System.Exception ex) {
				WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError(TAG, ex.Message);
			}
		}
		return default(T);
	}

	
	//アセットバンドルをロードする
	public IEnumerator LoadAssetBundleCoroutine(string assetName)
	{
		// ファイルハッシュリセット
		if(_AlwaysHashCheck) _AbHashResult = AbHashResult.Wait;
		yield return StartCoroutine(LoadAssetBundleRequest(assetName));
	}
	public IEnumerator LoadAssetBundleCoroutine(string[] assetNames)
	{
		// ファイルハッシュリセット
		if(_AlwaysHashCheck) _AbHashResult = AbHashResult.Wait;
		foreach (string assetName in assetNames) {
			yield return StartCoroutine(LoadAssetBundleRequest(assetName));
		}
	}
	
	
	IEnumerator LoadAssetBundleRequest(string assetName)
	{
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "LoadAssetBundleRequest() >> " + assetName);
		if(string.IsNullOrEmpty(assetName)) yield break;
		
		string queryString = null;
		
		if(CompareAssetBundleHashFileName(assetName)) {
			// ハッシュファイル自体の場合は何もしない
		} else {
			// ファイルハッシュダウンロード
			if(_AbHashResult == AbHashResult.Wait) {
				yield return StartCoroutine(LoadAssetBundleHashCoroutine());
			}
			if(CompareAssetBundleListFileName(assetName)) {
				// アセットバンドルバージョンリストファイルの場合はハッシュリストをクエリへ
				queryString = _AbHash;
			} else {
				// すでにロードしているアセットバンドルファイルの場合
				if(_LoadedAssetBundleDic.ContainsKey(assetName)) {
					yield break;
				}
				
				// アセットバンドルバージョンリストのロード
				if(_AbListResult == AbListResult.Wait) {
					yield return StartCoroutine(LoadAssetBundleVersionListCoroutine());
				}
				// アセットバンドルバージョンリストのロードに失敗しているかも
				if(_AbListResult != AbListResult.Success) {
					WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError(TAG, "アセットバンドルバージョンリストの読み込みに失敗しています！");
					_ErrorTextCode = ErrorTextCode.e_ErrorAssetBundleList;
					yield break;
				}
				// アセットバンドルのリストに存在しない場合はエラー
				if(!_AbVersionListDic.ContainsKey(assetName)) {
					WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError(TAG, "このアセットバンドルはアセットバンドルバージョンリストに存在しません！ >> " + assetName);
					_ErrorTextCode = ErrorTextCode.e_ErrorNoAssetBundle;
					yield break;
				}
				
				queryString = string.Empty + _AbVersionListDic[assetName];
			}
		}
		
		// デバッグ用
		if(_UrlType == UrlType.EditorDebug) queryString = null;
		
		// ダウンロードのループ
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "download start >> " + assetName);
		do {
			// リトライ状態解除
			_IsRetryFlag = false;
			// mutexなどのロック
			while(_MutexFlag) {
				yield return 0;
			}
			_MutexFlag = true;
			// ここがメイン処理部分
			yield return StartCoroutine(DownloadOrLoadCacheAssetBundle(assetName, queryString));
			// ロック解除
			_MutexFlag = false;
			// リトライ必要をループ条件に
		} while(_IsRetryFlag);
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "download finish >> " + assetName);
	}
	
	IEnumerator DownloadOrLoadCacheAssetBundle(string assetName, string queryString)
	{
		bool loadResult = false;
		string url = GetPlatformPath(assetName);
		if (queryString != null) {
			url = url + "?" + queryString;
		}
		
		WWW www = null;

		try {
			if (_AbVersionListDic.ContainsKey (assetName)) {
				WhSingletonMonoBehaviour<WhLogManager>.Instance.Log (TAG, "LoadFromCacheOrDownload >> " + url);
				www = WWW.LoadFromCacheOrDownload (url, _AbVersionListDic [assetName]);
			} else {
				WhSingletonMonoBehaviour<WhLogManager>.Instance.Log (TAG, "WWW >> " + url);
				www = new WWW (url);
			}
		} catch (Exception e) {
			WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, e.Message);
			_ErrorTextCode = ErrorTextCode.e_ErrorException;
			
			try {
				if(www != null) www.Dispose();
			} catch(Exception ex) {
				WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, ex.Message);
			}
			www = null;
			SaveErrorException();
		}
		if(www != null) {
			while (!www.isDone && www.error == null) {
				yield return 0;
			}
			
			try {
				if(!string.IsNullOrEmpty(www.error)) {
					WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, www.error);
					if(www.error.IndexOf("references scripts that are not compatible") >= 0) {
						WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError(TAG, "アプリ内のスクリプトとアセットバンドルのスクリプトバージョン不一致！");
						_ErrorTextCode = ErrorTextCode.e_ErrorAssetBundleVersion;
					} else {
						_ErrorTextCode = ErrorTextCode.e_ErrorUrl;
					}
				} else {
					loadResult = true;
				}
			} catch(Exception ex) {
				WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, ex.Message);
				SaveErrorException();
			}
		}
		if(loadResult) {
			try {
				// テキストデータ（バージョンリスト・ハッシュ）の場合
				if(!_AbVersionListDic.ContainsKey(assetName)) {
					WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "store text >> " + assetName);
					if(string.IsNullOrEmpty(www.text)) {
						WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, "www.text is null or empty! >> " + assetName);
						throw new System.ApplicationException();
					}
					if(www.text.StartsWith("<html>")) {
						WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, "www.text is error text! >> " + www.text);
						throw new System.ApplicationException();
					}
					if(CompareAssetBundleListFileName(assetName)) _AbVersionListTxtStr = www.text;
					else if(CompareAssetBundleHashFileName(assetName)) _AbHashTxtStr = www.text;
				}
				// アセットバンドルデータの場合
				else {
					WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "store asset bundle >> " + assetName);
					if(www.assetBundle == null) {
						WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning(TAG, "www.assetBundle is null! >> " + assetName);
						throw new System.ApplicationException();
					}
					_LoadedAssetBundleDic[assetName] = www.assetBundle;
				}
			} catch {
				loadResult = false;
			}
		}
		if(www != null) www.Dispose();
		www = null;
		
		// ロードできたけどおかしいデータだったとき
		if(loadResult == false) {
			yield return StartCoroutine(ShowRetryDialog());
		}
	}
	
	IEnumerator ShowRetryDialog()
	{
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "ShowRetryDialog()");
		_ShowingDialog = true;
		string title, message, yes, no;
		title = Localization.Localize(((int)ErrorTextCode.e_ErrorDialogTitle).ToString());
		message = Localization.Localize(((int)_ErrorTextCode).ToString());
		yes = Localization.Localize(AB_ERROR_RETRY_BTN_CODE);
		no = Localization.Localize(AB_ERROR_EXIT_BTN_CODE);
		while(_ShowingDialog) yield return 0;
	}
	
	IEnumerator ShowRestartDialog()
	{
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "ShowRestartDialog()");
		_ShowingDialog = true;
		string title, message;
		title = Localization.Localize(((int)ErrorTextCode.e_RestartTitle).ToString());
		message = Localization.Localize(((int)ErrorTextCode.e_RestartText).ToString());
		while(_ShowingDialog) yield return 0;
	}
	
	
	//リトライ中にロード済みかもしれないから
	void CheckClearCache()
	{
		bool cleanCacheResult = false;
		
		try {
			if(PlayerPrefs.HasKey(AB_EXCEPTION_SAVE_KEY)) {
				int value = PlayerPrefs.GetInt(AB_EXCEPTION_SAVE_KEY, 0);
				if(value > 0) {
					WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "cache exception.");
					cleanCacheResult = true;
				}
				PlayerPrefs.DeleteKey(AB_EXCEPTION_SAVE_KEY);
			}
		} catch {
		}
		
		if(cleanCacheResult) {
			bool cleanResult = Caching.CleanCache();
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "Caching.CleanCache() >> " + cleanResult);
		}
		
		// 最大キャッシュサイズ設定
		if(0 < _MaximumCacheSizeMB) {
			Caching.maximumAvailableDiskSpace = (long)(_MaximumCacheSizeMB * 1024L * 1024L);
		}
	}
	
	//プラットフォーム用のアプリ内の参照先を取得する
	//リモート／ローカル区別
	string GetPlatformPath(string assetName)
	{
		string url = null;
		string urlAdd = string.Empty;
		
		switch (_UrlType) {
		case UrlType.Release:
			url = _ReleaseUrl;
			break;
			
		case UrlType.Debug:
			url = _DebugUrl;
			break;
			
		case UrlType.EditorDebug:
			// EDITORでのデバッグ時はWWWを_outputフォルダで実行する
			url = "file:///" + Application.dataPath + "/Tornevel/AssetBundleOutput/";
			urlAdd = "_output";
			break;
			
		default:
			return null;
		}
		
		url = url + DeviceType + urlAdd;
		
		//リリース時のみバージョンフォルダを参照する
		if(_UrlType != UrlType.EditorDebug) url += DeviceType == "ios" ? _iPhoneVersionName : DeviceType == "webplayer" ? _WebPlayerVersionName : _AndroidVersionName;
		
		//OS差分はフォルダ名で対応
		url = url + "/" + assetName;
		if(_AbVersionListDic.ContainsKey(assetName)) url += AB_EXT;
		
		if(_AddRandomParamToUrl) {
			switch (_UrlType) {
			case UrlType.Release:
			case UrlType.Debug:
				int rand = UnityEngine.Random.Range(0, 600000000);
				url = url + "?" + rand;
				break;
			}
		}
		
		return url;
	}
	
	bool CompareAssetBundleListFileName(string fname)
	{
		return fname.CompareTo(AB_LIST_FILE_NAME) == 0;
	}
	bool CompareAssetBundleHashFileName(string fname)
	{
		return fname.CompareTo(AB_HASH_FILE_NAME) == 0;
	}
	
	void SaveErrorException()
	{
		PlayerPrefs.SetInt(AB_EXCEPTION_SAVE_KEY, 1);
		PlayerPrefs.Save();
	}
	
	//ゲームのリスタート
	void RestartGame()
	{
		if(_GameRestartNotifyObject && !string.IsNullOrEmpty(_GameRestartNotifyFunctionName)) {
			_GameRestartNotifyObject.SendMessage(_GameRestartNotifyFunctionName, false, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	//アセットバンドルの解放
	public void DestroyAssetBundle(string assetName, bool unloadAllLoadedObjects)
	{
		_LoadedAssetBundleDic[assetName].Unload(unloadAllLoadedObjects);
		_LoadedAssetBundleDic[assetName] = null;
		_LoadedAssetBundleDic.Remove(assetName);
	}
	public void DestroyAssetBundle(string[] assetNames, bool unloadAllLoadedObjects)
	{
		foreach (string assetName in assetNames) {
			DestroyAssetBundle(assetName, unloadAllLoadedObjects);
		}
	}
	
	//読み込んだアセットバンドルを全て解放する
	public void DestroyAllAssetBundle(bool unloadAllLoadedObjects)
	{
		foreach (var assetName in new List<string>(_LoadedAssetBundleDic.Keys)) {
			DestroyAssetBundle(assetName, unloadAllLoadedObjects);
		}
	}

	#region ローカル変数宣言
	// URLの種別 Inspectorから変更する
	[SerializeField]
	UrlType _UrlType;
	// リリースバンドルダウンロード用URL
	[SerializeField]
	string _ReleaseUrl;
	// デバッグバンドルダウンロード用URL
	[SerializeField]
	string _DebugUrl;
	
	// リスタートが必要な場合にゲームオブジェクトとメソッド名を指定して実行できる
	[SerializeField]
	GameObject _GameRestartNotifyObject;
	[SerializeField]
	string _GameRestartNotifyFunctionName;
	
	//アセットバンドルからのロードの種類
	[SerializeField]
	string _AndroidVersionName = string.Empty;
	[SerializeField]
	string _iPhoneVersionName = string.Empty;
	[SerializeField]
	string _WebPlayerVersionName = string.Empty;
	
	//最大キャッシュサイズ
	[SerializeField]
	int _MaximumCacheSizeMB = 500;
	
	//毎日回ランダムで文字列を付加して必ずキャッシュを無視してバージョンファイルを読む
	// やるとURL末尾に付加されるランダム文字列分キャッシュが削除される
	[SerializeField]
	bool _AddRandomParamToUrl;
	
	//アセットバンドルロード毎にパッチファイルハッシュを再取得する
	[SerializeField]
	bool _AlwaysHashCheck;
	
	//読み込んだアセットバンドルを管理する
	Dictionary<string, AssetBundle> _LoadedAssetBundleDic = new Dictionary<string, AssetBundle>();
	// アセットバンドルバージョンリスト
	Dictionary<string, int> _AbVersionListDic = new Dictionary<string, int>();
	// ネットワークパッチハッシュ値
	string _AbHash = string.Empty;
	// アセットバンドルバージョンリストテキストファイル保持用
	string _AbVersionListTxtStr;
	// アセットバンドルバージョンリスト取得状態
	AbListResult _AbListResult;
	// アセットバンドルパッチファイルハッシュ取得テキストファイル保持用
	string _AbHashTxtStr;
	// アセットバンドルパッチファイルハッシュ取得状態
	AbHashResult _AbHashResult;
	// mutexのための処理
	bool _MutexFlag;
	// リトライフラグ
	bool _IsRetryFlag;
	// ダイアログ表示中フラグ
	bool _ShowingDialog;
	// エラーテキストコード
	ErrorTextCode _ErrorTextCode = ErrorTextCode.e_ErrorLoading;
	#endregion

	bool isLoading;
}
