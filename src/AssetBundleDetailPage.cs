/*
 * Detail page that, after the base page initialization completes, repositions its main table
 * whenever a parameter table is passed in.
 */
using UnityEngine;
using System.Collections;

public class AssetBundleDetailPage : BasePage {
    private bool initialized = false;

    // アイテムリスト
    public UITable MainTable;
    public UITexture UpperTexture;
    public UITexture FaceTexture;
    public UITexture StandTexture;
    public UITexture CutinfaceTexture;
    public UITexture CombocutinTexture;



    public override IEnumerator Init( Hashtable param = null ) {
        yield return StartCoroutine( base.Init( param ) );


        if( param != null ) {
            Card card = param[ "card" ] as Card;

            MainTable.Reposition();
        }
    }
}
