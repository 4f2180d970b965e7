/*
 * A coroutine that fills an asset holder's gameObjects dictionary from its asset bundle. It reads
 * the names to load from the public static string fields of a given type. Each load is awaited
 * before the next one starts. Run it with StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace AssetBundleDefine
{
    /// <summary>
    /// AssetBundleから定義した構造体をもとに取得する
    /// 参考AssetBudnle_GachScratchData.cs
    /// </summary>
    public class AssetBundleUtil
    {
        /// <summary>
        /// AssetBundleリソースから格納している構造体を参照しながら値の入っているメンバーを格納する
        /// </summary>
        /// <param name="assetData">AssetBundleのデータ　アセット関係のデータが入っている</param>
        /// <param name="type">構造体の型</param>
        /// <returns></returns>
        public static IEnumerator getPfbFromDefineMembe(IAssetBundleManage assetData, System.Type type)
        {
            //staticなフィールドのみ参照する
            FieldInfo[] finfos = type.GetFields(BindingFlags.Static | BindingFlags.Public);

            //値を格納する
            assetData.gameObjects = new Dictionary<string, GameObject>();
            // GetValue(null) works here only because the fields are static. Every such field must
            // hold a string, or the cast throws. The new dictionary assigned just above replaces
            // any earlier one, so previously loaded entries are dropped.
            foreach (FieldInfo finfo in finfos)
            {
                //指定した構造体に設定している名前を元にパスリソースを指定して、リソースを取得する。
                AssetBundleRequest request = assetData.asset.LoadAsync((string)finfo.GetValue(null), typeof(GameObject));

                //リソースを取得するまでまつ
                yield return request;


                GameObject pfb = request.asset as GameObject;
                // Keys are the loaded prefab names, not the field values. Two fields that name the
                // same prefab leave a single entry.
                assetData.gameObjects[pfb.name] = pfb;

                Debug.Log(pfb.name);
            }

            yield return null;
        }
    }
}
