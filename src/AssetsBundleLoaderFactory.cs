/*
 * Downloads asset bundles, caches each one under its AssetBundlePath, and hands out AssetsLoader
 * objects bound to a cached bundle. LoadAssetBundle runs a coroutine that finds the UnityAsset
 * record for the path and client versions, requests that file and version from the network API,
 * and waits for the response. On success it stores the bundle; on error it shows an alert dialog
 * and yields false. A bundle must be loaded before GetAssetLoader is called for its path, and
 * unloaded before it is loaded again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AssetsBundleLoaderFactory : WhSingletonMonoBehaviour<AssetsBundleLoaderFactory> {


    /// <summary>
    /// Filled only by LoadAssetBundleAsync on success and emptied by the two unload methods.
    /// </summary>
    private Dictionary<string, AssetBundle> m_AssetBundleDictionary = new Dictionary<string, AssetBundle>();

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void UnloadAssetBundle(IAssetBundlePath iAssetBundlePath ){
        if( !m_AssetBundleDictionary.ContainsKey( iAssetBundlePath.AssetBundlePath ) ) {
            return;
        }
        AssetBundle ab = m_AssetBundleDictionary[ iAssetBundlePath.AssetBundlePath ];
        // Unload(false) releases the bundle itself while assets already loaded from it stay in
        // memory.
        ab.Unload( false );

        m_AssetBundleDictionary.Remove( iAssetBundlePath.AssetBundlePath );

    }

    public void UnLoadAllAssetBundle() {

        // Entries are dropped with Clear after the loop, since removing from a Dictionary while
        // enumerating it throws.
        foreach( KeyValuePair<string, AssetBundle> kvp in m_AssetBundleDictionary ) {
            kvp.Value.Unload( false );
        }
        m_AssetBundleDictionary.Clear();

    }

    /// <summary>
    /// The caller waits on the returned coroutine; its value is true once the bundle is cached and
    /// false after a download error.
    /// </summary>
    public Coroutine<bool> LoadAssetBundle( IAssetBundlePath iAssetBundlePath ) {
        return this.StartCoroutine<bool>( LoadAssetBundleAsync( iAssetBundlePath ) );
    }

    private IEnumerator LoadAssetBundleAsync( IAssetBundlePath iAssetBundlePath ) {


        //
        // サーバーに　VersionをPost
        // Versionがある物を確認
        UnityAssetClientVersion clientVersion = new UnityAssetClientVersion() {
            AssetBundlePath = iAssetBundlePath.AssetBundlePath,
            IOSClientVersion = iAssetBundlePath.IosClientVersion,
            AndroidClientVersion = iAssetBundlePath.AndroidClientVersion
        };

        Debug.Log( " AssetBundle Client Version Set " );

        UnityAsset ua = UnityAsset.FindUnityAssetByUnityAssetClientVersion( clientVersion );

        Debug.Log( ua.FileName + "  " + ua.FileNameWithExtension );

        Coroutine<AssetBundleOrError> coroutineAb=
            WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle( ua.FileName,
                                                                                      ua.Version ,
                                                                                      WhLoading.LoadingType.None );

        yield return coroutineAb.Wait;

        //ここへ来るのは  レスポンス後

        AssetBundleOrError aBorError = coroutineAb.Value;
        if( aBorError.Error != null ) {
            Debug.Log( ua.FileName + " AssetBundle Download error " );
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog( aBorError.Error, null );
            yield return false;
            yield break;
        }

        // Add throws on a key already present, so loading the same path twice without unloading in
        // between fails here.
        m_AssetBundleDictionary.Add( iAssetBundlePath.AssetBundlePath, aBorError.AssetBundle );

        Debug.Log( " AssetBundle Download success: true " );
        yield return true;


    }


    public AssetsLoader GetAssetLoader( IAssetBundlePath iAssetBundlePath ) {

        AssetsLoader assetAsyncLoader = new AssetsLoader();
        // The indexer throws KeyNotFoundException when the path was never loaded or has been
        // unloaded.
        AssetBundle ab = m_AssetBundleDictionary[ iAssetBundlePath.AssetBundlePath ];

        // A null entry yields a loader with neither bundle nor path set.
        if( ab == null ) {
            return assetAsyncLoader;
        }
        assetAsyncLoader.m_AssetBundle = ab;

        assetAsyncLoader.m_IAssetbundleBuildPath = iAssetBundlePath;
        return assetAsyncLoader;

    }













}
