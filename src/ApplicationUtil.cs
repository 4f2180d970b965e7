/*
 * Static helpers for scene loading, the OS name, the app version and network status. The version
 * and network lookups call Android Java APIs through Unity's JNI bridge, starting from the
 * application context of UnityPlayer.currentActivity.
 */
using System;
using System.Collections;

using UnityEngine;

// アプリケーション情報取得クラス
public class ApplicationUtil
{
    /// <summary>
    /// 非同期シーン読み込み
    /// </summary>
    /// <param name="sceneName">シーン名</param>
    public static IEnumerator LoadLevelAsyncWithCoroutine(string sceneName)
    {
        AsyncOperation aoNext = Application.LoadLevelAsync(sceneName);
        // Checks once per frame and ends only when the async load reports done and the loaded
        // level name equals the requested one, so a caller waiting on this coroutine resumes after
        // the new scene is current.
        while (true)
        {
            if (aoNext.isDone && Application.loadedLevelName == sceneName)
                break;
            yield return null;
        }
    }

    // OS取得
    // 《注意》OSを取得する処理は端末のビルドが必要。
    //　　　　またこのメソッドでは、シミュレーターで動作確認できません。
    public static String GetOS()
    {
        // Keeps the text before the first '/' and strips the spaces; for example, a string
        // "Android OS 10 / API-29" becomes "AndroidOS10".
        return SystemInfo.operatingSystem.Split('/')[0].Replace(@" ", string.Empty);
    }

    // アプリケーションのバージョンを取得
    // 《注意》OSを取得する処理は端末のビルドが必要。
    //　　　　またこのメソッドでは、シミュレーターで動作確認できません。
    public static String GetAppVersion()
    {
        string version = "1.10.0";

        // ストアとバージョン情報が不一致の場合は既に取得している情報を利用モードに入っている場合処理をスキップする
        if (LocalSetting.GetIgnoreUpdateToStore())
        {
            // With this flag set, the fixed string is returned and no Android call is made.
            return version;
        }

        // Otherwise the result is the versionName field of the PackageInfo for the installed
        // package.
        version = GetAppVersionName_Android();

        return version;
    }

    // ネットワークに接続されているかどうか
    public static bool IsNetworkConnected()
    {
        return IsNetworkConnected_Android();
    }

    private static String GetAppVersionName_Android()
    {
        var pi = GetPackageInfo();
        String ver = pi.Get<string>("versionName");
        return ver;
    }

    private static AndroidJavaObject GetPackageInfo()
    {
        var up = new AndroidJavaClass("com/unity3d/player/UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        AndroidJavaObject pm = context.Call<AndroidJavaObject>("getPackageManager");
        var pmClass = new AndroidJavaClass("android/content/pm/PackageManager");
        // The app's own package name and the GET_ACTIVITIES constant are passed as the name and
        // flags arguments of PackageManager.getPackageInfo.
        AndroidJavaObject pi = pm.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"), pmClass.GetStatic<int>("GET_ACTIVITIES"));
        return pi;
    }

    private static bool IsNetworkConnected_Android()
    {
        var up = new AndroidJavaClass("com/unity3d/player/UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");

        var contextClass = new AndroidJavaClass("android/content/Context");
        var connectivityManager = context.Call<AndroidJavaObject>("getSystemService", contextClass.GetStatic<string>("CONNECTIVITY_SERVICE"));
        var networkInfos = connectivityManager.Call<AndroidJavaObject[]>("getAllNetworkInfo");
        // Returns true at the first connected entry; an empty array, or one with no connected
        // entry, gives false.
        foreach (var networkInfo in networkInfos)
        {
			if (networkInfo.Call<bool>("isConnected"))
            {
                return true;
            }
        }
        return false;
    }
}
