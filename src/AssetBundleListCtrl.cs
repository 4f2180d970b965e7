/*
 * List row that shows a card's name and, on click, opens the asset bundle detail page, handing the
 * card over under the "card" key.
 */
using UnityEngine;
using System.Collections;

public class AssetBundleListCtrl : MonoBehaviour {

	public UILabel label;
    Card card;

    public void Init(Card card) {
        this.card = card;
        label.text = card.Name;
    }

    public void OnClickButton() {
        Hashtable param = new Hashtable();
        param.Add( "card", card );
        WhSingletonMonoBehaviour<PageManager>.Instance.Go( "Prefab/Page/AssetBundleDetailPage", PageManager.ANIME.SlideLeft, param, PageManager.REFRESH_TYPE.Force, false, true );
    }
}
