/*
 * Picks one of four fixed card ids with equal odds, falls back to Card.First() when the lookup
 * returns null, and opens the GachaEffect scene with that card.
 */
using UnityEngine;
using System.Collections;

public class GachaTest : MonoBehaviour {

	public void GoGacha() {
		var param = new Hashtable();
		Card card = null;
		int rare = UnityEngine.Random.Range(0,4);
		if ( rare == 0 ) {
			card = Card.Find(1);
		}
		else if ( rare == 1 ) {
			card = Card.Find(2116);
		}
		else if ( rare == 2 ) {
			card = Card.Find(5088);
		}
		else {
			card = Card.Find(10020);
		}
		if ( card == null ) {
			Debug.Log("This card ID is null");
			card = Card.First();
		}
		param.Add( "card", card );
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("GachaEffect", "Prefab/Page/GachaEffectPage", param, PageManager.REFRESH_TYPE.Force, false, true);
	}
}
