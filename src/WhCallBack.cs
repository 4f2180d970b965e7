using UnityEngine;
using System;

/// <summary>
/// コールバック用のデリゲートを宣言しておくクラス
/// </summary>
public class WhCallBack
{
    /// <summary>
    /// コールバック無し
    /// </summary>
    public delegate void WhMenuContentsFinishedVisibleCallBack();

    /// <summary>
    /// サムネイル取得後のコールバック
    /// </summary>
    /// <param name="tex"></param>
    public delegate void WhDownloadTexture2dCallBack(Texture2D tex);

    /// <summary>
    /// ダイアログを閉じた時のコールバック
    /// </summary>
    /// <param name="result"></param>
    public delegate void WhDialogCallBack(WhDialog.Result result);

    /// <summary>
    /// MenuContents表示開始時のコールバック
    /// </summary>
    public delegate void WhMenuContentsShowCallBack();

    /// <summary>
    /// ネットワークAPI用のコールバック.正常終了時に呼ばれる
    /// </summary>
    /// <param name="data"></param>
    public delegate Coroutine WhNetworkAPICallback(Data data);

    /// <summary>
    /// ネットワークAPI用のコールバック.正常終了orエラー終了時に呼ばれる
    /// </summary>
    /// <param name="data"></param>
    /// <param name="e"></param>
    public delegate Coroutine WhNetworkAPIErrorCallback(Data data, Exception e = null);

    /// <summary>
    /// Takes one string and returns void, while the network API delegates above return a Coroutine.
    /// </summary>
    public delegate void WhDownloadTextCallBack(string text);
}
