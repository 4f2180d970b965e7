/*
 * Shows a +1 dialog on Android. It gets the current Unity activity through the Java bridge and
 * calls a static method on a Java-side manager class, passing a URL built from the network
 * manager's web base.
 */
using UnityEngine;

public class GooglePlusUtil
{
    // ========================================
    // Constructors.
    //------------------
    public GooglePlusUtil() {}


    // ========================================
    // Static functions.
    //------------------
    // Googleプラス+1公開要求ポップアップを表示する
    public static void ShowGooglePlusOnePopup()
    {
        ShowGooglePlusOnePopup_Android();
    }

    private static void ShowGooglePlusOnePopup_Android()
    {
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com/unity3d/player/UnityPlayer");
        // The current activity is passed to the Java side as the context.
        AndroidJavaObject obj_Context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass cls_GooglePlusOneManager = new AndroidJavaClass("jp/co/jalbevo/bokudora_and/GooglePlusOneManager");
        // The web base comes from the network manager singleton, so that instance must exist
        // before this runs.
        string service_url = WhCommon.CreateUrl(WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "campaigns/review_for_native");
        cls_GooglePlusOneManager.CallStatic("ShowGooglePlusOneDialog", obj_Context, service_url);
    }
}
