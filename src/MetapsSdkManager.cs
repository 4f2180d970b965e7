/*
 * Sets up the MetapsPluginAndroid offer wall on Start, in production or test mode depending on
 * LocalSetting.IsToReleaseServer. It opens the wall for the current user only once the plugin
 * reports that its initialization has finished.
 */
using UnityEngine;


public class MetapsSdkManager : WhSingletonMonoBehaviour<MetapsSdkManager>
{
    public bool IsSupported
    {
        get
        {
             return true;
        }
    }

    public bool IsUsable
    {
        get
        {
            // IsSupported is always true, so in practice this depends only on the plugin's
            // initialization state.
            return this.IsSupported && this.Initialized;
        }
    }

    private void Start()
    {
        if (this.IsSupported)
        {
            this.InitOfferboard();
        }
    }

    private bool Initialized
    {
        get
        {
           return MetapsPluginAndroid.IsInitializationFinished();
        }
    }
    private const string APP_ID_ANDROID = "YOUR_METAPS_APP_ID";
    private void InitOfferboard()
    {
        var plugin = this.gameObject.AddComponent<MetapsPluginAndroid>();
        AndroidJNI.AttachCurrentThread();
        if(LocalSetting.IsToReleaseServer)
        {
            MetapsPluginAndroid.Initialize(APP_ID_ANDROID, false, MetapsPluginAndroid.SdkModeProduction());
        }
        else
        {
            MetapsPluginAndroid.Initialize(APP_ID_ANDROID, false, MetapsPluginAndroid.SdkModeTest());
        }
    }
                        
    public void ShowOfferboard()
    {
        if (!this.IsUsable)
        {
            return;
        }
        
        // Called before the plugin finishes initializing, ShowOfferboard returns without opening
        // anything and without reporting it.
        MetapsPluginAndroid.LaunchOfferWall(User.Me.Id.ToString(),"BOKUDORA-REWARD");
    }
    
}
