/*
 * Static wrappers for the home screen and mission endpoints, each posting through the
 * WhNetworkApiManager singleton and returning its Coroutine<Data>. Init is the one call with a
 * fixed callback: the shared InitCallback pulls the banner list out of the response and hands it
 * to HomeBanner. GetItems is the only call that adds request headers, and it and RecoverAp are the
 * only ones posted with HIGH priority; the other methods pass no priority. Two methods post under
 * "bingo_missions/" rather than "home/".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class HomeApi
{
	/// <summary>
	/// Handles the "home/init" response. If a "banners" entry is present, it is converted to
	/// List&lt;Banner&gt; and replaces the user's banners; when the entry is absent, the stored
	/// banners are left untouched. It returns null whether or not banners were found.
	/// </summary>
	static WhCallBack.WhNetworkAPICallback InitCallback = (data) => {
		var banners = data["banners"];
		if (banners != null)
		{
			HomeBanner.ReplaceUserBanners(banners.As<List<Banner>>());
		}
		return null;
	};
	/// <summary>
	/// Takes no callback parameter, so InitCallback is the only callback it passes.
	/// </summary>
	public static Coroutine<Data> Init()
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("home/init", InitCallback);
	}

	/// <summary>
	/// capture_p and capture_token are nullable and default to null; both are forwarded along with
	/// the four required amounts.
	/// </summary>
	public static Coroutine<Data> GetItems(int exp, int gachap, int penny, int slime_p, int? capture_p = null, int? capture_token = null, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		// The headers table carries ignoreAlert set to true and is passed as the last
		// PostApiConnect argument, together with HIGH priority.
		var headers  = new Hashtable();
		headers["ignoreAlert"] = true;
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("home/get_items", ApiCommon.CreateParam(
				"exp", exp,
				"gachap", gachap,
				"penny", penny,
				"slime_p", slime_p,
				"capture_p", capture_p,
				"capture_token", capture_token
			), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.HIGH, headers);
	}

	/// <summary>
	/// UsePowder sends an item and an amount, while UseFreePowder sends an empty parameter set.
	/// </summary>
	public static Coroutine<Data> UsePowder(int item_id, int amount, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("home/use_powder", ApiCommon.CreateParam(
				"item_id", item_id,
				"amount", amount
			), cb);
	}

	public static Coroutine<Data> UseFreePowder(WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("home/use_free_powder", ApiCommon.CreateParam(), cb);
	}

	public static Coroutine<Data> RecoverAp(int ap, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("home/recover_ap", ApiCommon.CreateParam(
				"ap", ap
			), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.HIGH);
	}

	public static Coroutine<Data> PurchaseBoss(int boss_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("home/purchase_boss", ApiCommon.CreateParam(
				"boss_id", boss_id
			), cb, onError);
	}

	public static Coroutine<Data> PowerupSlime(int slime_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("home/powerup_slime", ApiCommon.CreateParam(
				"slime_id", slime_id
			), cb, onError);
	}

    /// <summary>
    /// Posts to "home/seek_boss". Like ChaseBoss, CancelChase, CompletedMissions,
    /// AcceptAllMissionReward and UpdateBingoMission, it uses the overload with no parameter set.
    /// </summary>
    public static Coroutine<Data> SearchBoss(WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("home/seek_boss", cb, onError);
    }

	public static Coroutine<Data> ChaseBoss(WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("home/chase_boss", cb, onError);
    }

	public static Coroutine<Data> CancelChase(WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("home/cancel_chase", cb, onError);
    }

    public static Coroutine<Data> CompletedMissions(WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("home/completed_missions", cb, onError);
    }

    public static Coroutine<Data> AcceptAllMissionReward(
        WhCallBack.WhNetworkAPICallback cb = null,
        WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("home/accept_all_mission_rewards", cb, onError);
    }

    public static Coroutine<Data> UpdateBingoMission(
        WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("bingo_missions/update", cb, onError);
	}

	/// <summary>
	/// Sends missionId under the snake_case key "mission_id" to "bingo_missions/done".
	/// </summary>
	public static Coroutine<Data> ClearQuizMission(int missionId, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("bingo_missions/done", ApiCommon.CreateParam(
					"mission_id", missionId
				), cb, onError);
    }
    
    /// <summary>
    /// user_boss_id is the only value sent to "home/raise_drop_rate".
    /// </summary>
    public static Coroutine<Data> RaiseDropRate(int user_boss_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null) {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("home/raise_drop_rate", ApiCommon.CreateParam(
                "user_boss_id", user_boss_id
            ), cb, onError);
    }
}
