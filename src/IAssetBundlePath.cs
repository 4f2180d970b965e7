/// <summary>
/// Describes an asset bundle path with a client version for each platform and a value-to-asset-path
/// lookup.
/// </summary>
public interface IAssetBundlePath
{
	string AssetBundlePath { get; }
	int IosClientVersion { get; }
	int AndroidClientVersion { get; }
	string GetAssetPath(object value);	// ビルドシステム向け.
}
