/*
 * Popup whose Init runs the base Init on every call and sets its flag on the first call only.
 */
using UnityEngine;
using System.Collections;

public class AssetBundlePopup : BasePopup {

    private bool initialized = false;
    public UILabel label;
    public UIProgressBar progresbar;

    public override void Init( Hashtable param = null ) {
        base.Init();

        if( initialized ) {
            return;
        }
        initialized = true;
    }

}
