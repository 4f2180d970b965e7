/*
 * Maps asset bundle paths to expected client version numbers and finds the matching asset row. A
 * lookup builds a file name from the path and the version and returns the first UnityAsset whose
 * FileName equals it, or null. Only the Android number is used in lookups. Asset rows live in a
 * static table that Creator loads and Reload replaces.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

/// <summary>
/// One entry of the version table: a bundle path and the version number expected on each platform.
/// </summary>
public class UnityAssetClientVersion{
	public string AssetBundlePath;
	public int IOSClientVersion;
	public int AndroidClientVersion;
}

public class UnityAsset : IModel{
	public const string EVENT_SCOUT_PATH = "event/event_scout";
	public const string GACHA_DARTS_PATH = "gacha/gacha_darts";
	public const string GACHA_STAMP_PATH = "gacha/gacha_stamp";
	private const string Extension = ".unity3d";

	private static List<UnityAssetClientVersion> UnityAssetClientVersions;
	/// <summary>
	/// Fills the three-entry table before any static member is used; in each entry the iOS and
	/// Android numbers are equal.
	/// </summary>
	static UnityAsset(){
		UnityAssetClientVersions = new List<UnityAssetClientVersion>(
			new UnityAssetClientVersion[]{
				new UnityAssetClientVersion{ AssetBundlePath = EVENT_SCOUT_PATH, IOSClientVersion = 3, AndroidClientVersion = 3},
				new UnityAssetClientVersion{ AssetBundlePath = GACHA_DARTS_PATH, IOSClientVersion = 2, AndroidClientVersion = 2},
				new UnityAssetClientVersion{ AssetBundlePath = GACHA_STAMP_PATH, IOSClientVersion = 1, AndroidClientVersion = 1}});
	}


	public static UnityAsset FindUnityAssetByUnityAssetClientVersion(UnityAssetClientVersion clientVersion){
		if(clientVersion == null){
			return null;
		}
		// Example: path "gacha/gacha_darts" with version 2 gives "gacha/gacha_darts_02", because
		// {1:00} pads single digits to two.
		int version = clientVersion.AndroidClientVersion;
		var unityAssets = Models.Where (ua=>{
			return ua.FileName.Equals(string.Format("{0}_{1:00}", clientVersion.AssetBundlePath, version));
		});

		// No matching row gives null; with several matches, the first one enumerated wins.
		if (unityAssets.Count () == 0) {
			return null;
		}
		return unityAssets.First ();
	} 

	/// <summary>
	/// Works like the lookup above but starts from a bundle path, and a path that is not in the
	/// version table returns null before any row is searched.
	/// </summary>
	public static UnityAsset FindUnityAssetByAssetBundleType(string assetBundleType){
		var clientVersion = findUnityAssetClientVersionByAssetBundleType (assetBundleType);
		if(clientVersion == null){
			return null;
		}
		int version = clientVersion.AndroidClientVersion;
		var unityAssets = Models.Where (ua=>{
			return ua.FileName.Equals(string.Format("{0}_{1:00}", clientVersion.AssetBundlePath, version));
		});
		
		if (unityAssets.Count () == 0) {
			return null;
		}
		return unityAssets.First ();
	} 

	private static UnityAssetClientVersion findUnityAssetClientVersionByAssetBundleType(string assetBundlePath){
		// The path comparison is exact and case-sensitive; with duplicate paths, the first entry
		// wins.
		if(UnityAssetClientVersions.Exists(a=>a.AssetBundlePath.Equals(assetBundlePath))){
			return UnityAssetClientVersions.Where (a=>a.AssetBundlePath.Equals(assetBundlePath)).First();
		}
		return null;
	}


	private static Models< UnityAsset > _models = new Models< UnityAsset >(
		new object[,]{{"id"}},
		Creator ());

	public int Version{
		get {
			// Always reports the Android number.
			return VersionAndroid;
		}
	}
	public string FileNameWithExtension{
		get {
			// Example: FileName "gacha/gacha_stamp_01" becomes "gacha/gacha_stamp_01.unity3d".
			return FileName + Extension;
		}
	}

	public int Id {get; protected set;}

	public string FileName {get; protected set;}

	public int VersionAndroid {get; protected set;}

	public int VersionIos {get; protected set;}


	public static IEnumerable< UnityAsset > Where(Func< UnityAsset, bool > func)
	{
		return Models.Where (func);
	}

	public static UnityAsset Find(int? id)
	{
		return Models.Find (id);
	}

	public static UnityAsset First()
	{
		return Models.FirstOrDefault ();
	}

	public static UnityAsset Last()
	{
		return Models.LastOrDefault ();
	}

	public static Models< UnityAsset > Models
	{
		get{
			return _models;
		}
	}

	public static void Reload(object[,] data){
		_models = new Models< UnityAsset > (data, Creator ());
	}

	public static Models< UnityAsset >.Creator Creator(){
		// Columns are matched by string hash code. Null cells leave 0 or null, and unknown columns
		// are ignored.
		var _id = "id".GetHashCode ();
		var _file_name = "file_name".GetHashCode ();
		var _version_android = "version_android".GetHashCode ();
		var _version_ios = "version_ios".GetHashCode ();

		return delegate(int[] columns, object[] record) {
			UnityAsset m = new UnityAsset ();
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				if (c == _id) {
					if (record [i] != null) {
						m.Id = Convert.ToInt32 (record [i]);
					}
				} else if (c == _file_name) {
					if (record [i] != null) {
						m.FileName = Convert.ToString (record [i]);
					}
				} else if (c == _version_android) {
					if (record [i] != null) {
						m.VersionAndroid = Convert.ToInt32 (record [i]);
					}
				} else if (c == _version_ios) {
					if (record [i] != null) {
						m.VersionIos = Convert.ToInt32 (record [i]);
					}
				}
			}
			return m;
		};
	}

	public override bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;
		
		// Same reference, or same runtime type and Id.
		return obj != null && this.GetType() == obj.GetType() && ((UnityAsset)obj).Id == this.Id;
	}
	
	public override int GetHashCode ()
	{
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString ()
	{
		return string.Format (@"[UnityAsset: Id={0}, FileName={1}, VersionAndroid={2}, VersionIos={3}]", Id, FileName, VersionAndroid, VersionIos);
	}

}
