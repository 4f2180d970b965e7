/*
 * Adapts the base network API to this game's model data. BeforeRequest builds the full URL and
 * appends the versions of the loaded models. AfterRequest decodes the MessagePack reply, checks it
 * against its checksum, then loads it and saves the changed models in a coroutine. Awake fills in
 * the server URLs from LocalSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelCapture = ModelLoader.ReloadCapture;
using MiniMessagePack;
using UnityEngine;

public class WhNetworkApiManager : WhNetworkApiManagerBase<WhNetworkApiManager> {
    private WhNetworkApiManager()
    {
    }

    override protected string BeforeRequest(string url)
    {
        url = WhCommon.CreateUrl(url);

        // バージョンの指定
        var p = VersionParams();
        // Appends with ? or & depending on whether a query already exists. With versions {a:3}, a
        // URL x becomes x?_[a]=3, and x?b=1 becomes x?b=1&_[a]=3.
        return ! url.Contains("?") ? url + "?" + p : url + "&" + p;
    }

    override protected Data AfterRequest(WWW www)
    {
        var capture = new ModelCapture();

        var packer = new MiniMessagePacker();
        // The capture records raw data during unpacking, which is used both for the checksum and
        // for saving.
        var obj = packer.Unpack(www.bytes, capture);
        var data = new ObjectWrapper(obj);
        var rd = capture.RawData;
        // On a mismatch, the loaded versions are cleared and a reply holding only a _dirty entry
        // with an error message takes the data's place. Nothing is loaded or saved.
        if (! ModelLoader.VerifyChecksum(data, rd))
        {
            ModelLoader.ClearVersions();
            Debug.Log("モデルデータの改ざんが検知されたのでモデルをリセットしてタイトル画面に戻ります ");

            return new ObjectWrapper(new Dictionary<string, object>(){
                {"_dirty", new object[] {"通信中にエラーが発生しました。時間をおいてから再度お試しください。"}}
            });
        }

        var changedKeys = ModelLoader.LoadFrom(data);
        // Only the keys that LoadFrom reports as changed go to the save coroutine, which runs on
        // this manager.
        StartCoroutine(ModelLoader.CreateSaveCoroutine(changedKeys, rd));
        return data;
    }

    string VersionParams()
    {
        return string.Join("&", ModelLoader.LoadedVersions.Select(a => "_[" + a.Key + "]=" + a.Value).ToArray());
    }

    void Awake()
    {
        Develop1Url = LocalSetting.GetDevelop1Url();
        Develop2Url = LocalSetting.GetDevelop2Url();
        LocalUrl = LocalSetting.GetLocalUrl();
        StagingUrl = LocalSetting.GetStgUrl();
        ShareUrl = LocalSetting.GetShrUrl();
        InputUrl = LocalSetting.GetInputUrl();
        ReleaseUrl = LocalSetting.GetReleaseUrl();
    }
}
