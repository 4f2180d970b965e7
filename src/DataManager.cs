/*
 * Holds two key-value stores for passing data between scenes, and can request master data at
 * start. It also wraps the reload and master API calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataManager : WhSingletonMonoBehaviour<DataManager>
{
	private const string TAG = "DataManager";
	private Hashtable beforeSceneDataCache;
	private Hashtable _temporaryStoredDataCache;

	private void Start()
	{
		// Both tables exist only after Start, so calls made before it find null fields.
		beforeSceneDataCache = new Hashtable();
		_temporaryStoredDataCache = new Hashtable();
		if (LocalSetting.GetLoadMasterOnStart ()) {
			RequestMasterData ();	
		}
	}
	
	public void SetBeforeSceneParam(string key, object param)
	{
		beforeSceneDataCache[key] = param;
	}
	
	public Hashtable GetBeforeSceneParam(string key)
	{
		// A one-time read: the value is cleared after it is read. A missing key gives null, and a
		// stored value that is not a Hashtable throws on the cast.
		Hashtable param = (Hashtable) beforeSceneDataCache[key];
		beforeSceneDataCache[key] = null;
		return param;
	}

	public void PushStoredData<T>(string key, T value)
	{
		_temporaryStoredDataCache[key] = value;
	}

	/// <summary>
	/// キーが無い場合はnullを返す
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="key">Key.</param>
	public object PopStoredData(string key)
	{
		// A stored null and a missing key both return null.
		if (!_temporaryStoredDataCache.ContainsKey(key)) {
			return null;
		}
		var ret = _temporaryStoredDataCache [key];
		_temporaryStoredDataCache.Remove (key);
		return ret;
	}

	
	public void LoadAllData()
	{
	}

	public Coroutine<Data> RequestReloadData() {
		// If reading the cache throws, the stored versions are cleared before the reload request
		// is made.
		try {
			ModelLoader.LoadFromCache();
		} catch (System.Exception) {
			ModelLoader.ClearVersions();
		}
		return InitApi.Reload(new WhCallBack.WhNetworkAPICallback(FinishedRequestReloadData));
	}

	public Coroutine<Data> RequestMasterData() {
		ModelLoader.LoadFromCache();
		return InitApi.Master ();
	}

	private Coroutine FinishedRequestReloadData(Data data) {
		if (null != data) {

		} else {
			Debug.Log("data = null");
		}
		return null;
	}
}
