using UnityEngine;

/// <summary>
/// Maps each Halloween resource enum value to its project asset path, and carries the bundle path
/// and per-platform client versions used to find the downloadable pack.
/// </summary>
public class AssetBundlePath_Halloween : IAssetBundlePath {
    //--------------------------
    //		enum宣言
    //--------------------------
    public enum ResourceType {
        /// <summary>
        /// Member names follow "asset_&lt;Name&gt;_&lt;Type&gt;"; loaders drop the first six
        /// characters and take the text before the last underscore as the asset name.
        /// </summary>
        asset_EnSlime01_GameObject,//GameObject	EnSlime01
        asset_Jack_splinter_Texture,//Texture	Jack_splinter
        asset_Jack_blue_Texture,//Texture	Jack_blue
        asset_Jack_Texture,//Texture	Jack
        asset_Jack_splinter_blue_Texture,//Texture	Jack_splinter_blue
        asset_Jack_splinter_pink_Texture,//Texture	Jack_splinter_pink
        asset_EnSlime03_GameObject,//GameObject	EnSlime03
        asset_Jack_pink_Texture,//Texture	Jack_pink
        asset_EnSlime02_GameObject,//GameObject	EnSlime02
    }



    /// <summary>
    /// Bundle key on the server and dictionary key in the loader factory; the editor path differs
    /// only in case.
    /// </summary>
    string ASSETBUNDLE_PATH = "event/halloween" ;
    string RESOURCES_EDITOR_PATH = "event/Halloween" ;
    /// <summary>
    /// Sent with the bundle path to pick the pack version for this client; raise it when the pack
    /// layout changes.
    /// </summary>
    int IOS_CLIENT_VER = 1;
    int AND_CLIENT_VER = 1;

    public string AssetBundlePath {
        get { return this.ASSETBUNDLE_PATH; }
    }
    public string EditorPath {
        get { return this.RESOURCES_EDITOR_PATH; }
    }
    public int IosClientVersion {
        get { return IOS_CLIENT_VER; }
    }
    public int AndroidClientVersion {
        get { return AND_CLIENT_VER; }
    }

    /// <summary>
    /// The value must be a ResourceType; any other enum or boxed type throws on the cast. Unknown
    /// members return an empty string.
    /// </summary>
    public string GetAssetPath(object value ) {
        ResourceType resourceType = (ResourceType)value ;
        string fieldValue = string.Empty ;
        switch( resourceType ) {
        case ResourceType.asset_EnSlime01_GameObject : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/EnSlime01.prefab"; break ;//GameObject	EnSlime01
        case ResourceType.asset_Jack_splinter_Texture : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/Enemy_Halloween/Materials/Jack_splinter.png"; break ;//Texture	Jack_splinter
        case ResourceType.asset_Jack_blue_Texture : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/Enemy_Halloween/Materials/Jack_blue.png"; break ;//Texture	Jack_blue
        case ResourceType.asset_Jack_Texture : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/Enemy_Halloween/Materials/Jack.png"; break ;//Texture	Jack
        case ResourceType.asset_Jack_splinter_blue_Texture : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/Enemy_Halloween/Materials/Jack_splinter_blue.png"; break ;//Texture	Jack_splinter_blue
        case ResourceType.asset_Jack_splinter_pink_Texture : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/Enemy_Halloween/Materials/Jack_splinter_pink.png"; break ;//Texture	Jack_splinter_pink
        case ResourceType.asset_EnSlime03_GameObject : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/EnSlime03.prefab"; break ;//GameObject	EnSlime03
        case ResourceType.asset_Jack_pink_Texture : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/Enemy_Halloween/Materials/Jack_pink.png"; break ;//Texture	Jack_pink
        case ResourceType.asset_EnSlime02_GameObject : fieldValue = "Assets/Tornevel/ResourcesStatic/Makeover/Halloween/EnSlime02.prefab"; break ;//GameObject	EnSlime02
        default : break ;
        }
        return fieldValue ;
    }
}
