/*
 * Holds the scratch gacha asset bundle along with its version, bundle name, crc string and the
 * prefabs loaded from it. The constructor points structType at the nested ScratchPfbs struct,
 * whose static string fields list the prefab names in the bundle.
 * AssetBundleUtil.getPfbFromDefineMembe can read such a type by reflection to fill gameObjects
 * from asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundleDefine
{
    public class AssetBundle_ScratchGachaData : IAssetBundleManage
    {
        //格納するデータはIAssetBundleManage.structTypeを参考にして格納してください。
        //アセットのバージョン
        public static readonly int m_Version = 1;

        //アセットの名前
        public static readonly string m_AssetName = "GachaScratch";
       
        public AssetBundle_ScratchGachaData()
        {
            // structType names the type whose public static string fields give the prefab names to
            // load from this bundle.
            this.structType = typeof(ScratchPfbs);
        }

        public AssetBundle asset
        {
            get;
            set;
        }

        public string crc
        {
            get;
            set;
        }

        public Dictionary<string, GameObject> gameObjects
        {
            get;
            set;
        }

        public Type structType
        {
            get;
            set;
        }

        /// <summary>
        /// AssetBudnleを解放して良い時に呼んでください
        /// </summary>
        public void Unload()
        {
            // With no bundle assigned there is nothing to release.
            if (this.asset == null)
            {
                return;
            }

            // Passing false frees the bundle itself but keeps objects already loaded from it, such
            // as the prefabs in gameObjects, alive.
            this.asset.Unload(false);
        }

        /// <summary>
        /// When this struct is handed to the reflection loader, every public static string field
        /// here is loaded as a prefab. Adding a field therefore adds a load, and a non-string
        /// static field would break the loader's cast.
        /// </summary>
        public struct ScratchPfbs
        {
            public static readonly string m_PfbNameRoot = "GachaScratchRoot";
            public static readonly string m_PfbNameTap = "GachaScratchTap";
            public static readonly string m_PfbNameEnter = "GachaScratchEnter";
            public static readonly string m_PfbNameNum = "GachaScratchNum";
            public static readonly string m_PfbNameGet = "GachaScratchGet";
            public static readonly string m_PfbNameFever = "GachaScratchFever";
            public static readonly string m_PfbNameLimina = "GachaScratchLimina";
            public static readonly string m_PfbNameNavi = "GachaScratchNavi";
        }
    }
}
