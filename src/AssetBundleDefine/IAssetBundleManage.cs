using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace AssetBundleDefine
{
	/// <summary>
	/// IAssetBundleManage
	/// バンドルごとに保持させるスクリプト構造体が継承すべき最小限のインターフェース仕様.
	/// </summary>
	public interface IAssetBundleManage
	{
		/// <summary>
		/// Keys are strings, and Dictionary.Add throws if the same key is added twice.
		/// </summary>
		Dictionary<string, GameObject> gameObjects {get; set;}	//! 	バンドル内のオブジェクト
		AssetBundle asset{get; set;}							//!	バンドル
		string crc {get; set;}									//!	バンドルのcrc判別情報
		System.Type structType {get; set;}						//!	オブジェクトの構造体

		/// <summary>
		/// Unload this instance.
		/// アンロード
		/// </summary>
		void Unload();
	}
}
