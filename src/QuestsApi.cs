/*
 * Static wrappers for quest endpoints; each posts through the WhNetworkApiManager singleton with a
 * path under quests and forwards both the success callback and onError, which default to null. The
 * class holds no state, so the calls can be made in any order as far as this code goes.
 */
using UnityEngine;

public class QuestsApi {
	public static Coroutine<Data> Start(int area_id,
	                                  WhCallBack.WhNetworkAPICallback cb = null,
	                                  WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("quests/start", ApiCommon.CreateParam(
				"area_id", area_id)
				       ,cb, onError);
	}

	/// <summary>
	/// Sends the same area_id payload as Start and differs only in path, so the caller picks the
	/// endpoint by picking the method.
	/// </summary>
	public static Coroutine<Data> Step(int area_id,
	                                    WhCallBack.WhNetworkAPICallback cb = null,
	                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("quests/step", ApiCommon.CreateParam(
				"area_id", area_id)
				       ,cb, onError);
	}

	/// <summary>
	/// DefeatBoss and RecoverStaminaByPotion send an empty CreateParam(); no area or id is passed,
	/// so nothing here selects which boss or which potion.
	/// </summary>
	public static Coroutine<Data> DefeatBoss(
                                    WhCallBack.WhNetworkAPICallback cb = null,
                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("quests/defeat_boss", ApiCommon.CreateParam()
				       ,cb, onError);
	}

    public static Coroutine<Data> RecoverStaminaByPotion(
                                   WhCallBack.WhNetworkAPICallback cb = null,
                                   WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("quests/recover_stamina_by_potion", ApiCommon.CreateParam()
				       ,cb, onError);
    }
}
