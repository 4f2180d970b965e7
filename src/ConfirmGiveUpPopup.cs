/*
 * Popup whose cancel-chase button calls HomeApi.CancelChase. On success it opens the boss select
 * page with a black transition and a forced page refresh; on failure it logs the response's
 * _errors entry.
 */
using System.Collections;

public class ConfirmGiveUpPopup : BasePopup
{
    public override void Init(Hashtable param)
    {
    }

    public void OnClickCancelChase()
    {
        HomeApi.CancelChase((Data data) =>
            {
                var nextParam = new Hashtable();
                WhSingletonMonoBehaviour<PageManager>.Instance.Go(
                    "Prefab/Page/HomeBossSelectPage", 
                    PageManager.ANIME.Black, 
                    nextParam, 
                    PageManager.REFRESH_TYPE.ForcePage, 
                    false, 
                    true
                );
                return null;
            }, 
            (data, e) =>
            {
                UnityEngine.Debug.Log(data["_errors"].ToString());
                return null;
            }
        );
    }
}
