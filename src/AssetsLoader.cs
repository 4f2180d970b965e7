/*
 * Loads textures and GameObjects from one asset bundle, naming each asset by an enum member. Every
 * method turns the member name into a resource name, then loads with that name and the requested
 * type. Loading happens either at once, or through LoadAsync inside a coroutine run on the
 * MonoBehaviour the caller supplies. m_AssetBundle must be set before any load, as GetAssetLoader
 * does.
 */
using UnityEngine;
using System.Collections;

public class AssetsLoader  {

    public AssetBundle m_AssetBundle;
    public IAssetBundlePath m_IAssetbundleBuildPath;
    public string m_AssetPath;

    public Texture LoadTextureImmidiatlyFromAssetBundle<T>( T value ) {
        System.Type type = value.GetType();
        // Enum.GetName returns null when value is not a named enum member, so T must be an enum
        // and value one of its defined members.
        string enumName = System.Enum.GetName( type, value );
        // Example: "asset_Jack_blue_Texture" gives "Jack_blue": the text between "asset_" and the
        // last '_'.
        string resourceName = enumName.Substring( 6, enumName.LastIndexOf( '_' ) - 6 );

        Texture tex = null;
        // Load returns null if the bundle has no asset of that name and type.
        tex = ( Texture )m_AssetBundle.Load( resourceName, typeof( Texture ) );
        return tex;
    }

    public Coroutine<Texture> LoadTextureAsyncFromAssetBundle<T>( T value, MonoBehaviour behavior ) {
        // AssetsLoader is not a MonoBehaviour, so behavior hosts the coroutine; disabling or
        // destroying it stops the load.
        return behavior.StartCoroutine<Texture>( LoadTextureAsync( value ) );
    }


    private IEnumerator LoadTextureAsync<T>( T value ) {

        System.Type type = value.GetType();
        string enumName = System.Enum.GetName( type, value );
        string resourceName = enumName.Substring( 6, enumName.LastIndexOf( '_' ) - 6 );


        Texture tex = null;
        AssetBundleRequest abr = m_AssetBundle.LoadAsync( resourceName, typeof( Texture ) );
        // Suspends until the asynchronous load finishes, so abr.asset is filled on the next line.
        yield return abr;
        tex = ( Texture )abr.asset;
        yield return tex;
    }

    /// <summary>
    /// Same name rule as the texture loaders, e.g. "asset_EnSlime01_GameObject" gives "EnSlime01".
    /// </summary>
    public GameObject LoadGameObjectImmidiatlyFromAssetBundle<T>( T value ) {
        //イミディエイト
        System.Type type = value.GetType();
        string enumName = System.Enum.GetName( type, value );
        string resourceName = enumName.Substring( 6, enumName.LastIndexOf( '_' ) - 6 );


        GameObject go = null;
        go = ( GameObject )m_AssetBundle.Load( resourceName, typeof( GameObject ) );
        return go;
    }

    public Coroutine<GameObject> LoadGameObjectAsyncFromAssetBundle<T>( T value, MonoBehaviour behavior ) {
        return behavior.StartCoroutine<GameObject>( LoadGameObjectAsync( value ) );
    }

    private IEnumerator LoadGameObjectAsync<T>( T value ) {
        System.Type type = value.GetType();
        string enumName = System.Enum.GetName( type, value );
        string resourceName = enumName.Substring( 6, enumName.LastIndexOf( '_' ) - 6 );


        GameObject go = null;
        AssetBundleRequest abr = m_AssetBundle.LoadAsync( resourceName, typeof( GameObject ) );
        yield return abr;
        go = ( GameObject )abr.asset;
        yield return go;
    }






}
