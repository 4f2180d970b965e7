/*
 * Static wrappers for the current user's "my/" endpoints: presents, deck costs, guild requests,
 * profile fields, push registration and stamina. Each method posts through the WhNetworkApiManager
 * singleton and returns its Coroutine<Data>. Some build parameters with ApiCommon.CreateParam,
 * while others use the overload with none. Only SetAdult asks for HIGH priority, and no method
 * keeps state between calls.
 */
using UnityEngine;
using JsonFx.Json;

public class MyApi
{
	public static Coroutine<Data> RemakeMissions(WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/remake_missions", ApiCommon.CreateParam(), cb);
	}

	/// <summary>
	/// kind is a nullable Present.KIND passed straight to CreateParam, so callers may leave the
	/// filter unset. PresentLogs takes the same pair for the "my/present_logs" list.
	/// </summary>
	public static Coroutine<Data> Presents(int page, Present.KIND? kind, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/presents", ApiCommon.CreateParam(
				"page", page,
				"kind", kind
			), cb);
	}

	public static Coroutine<Data> PresentLogs(int page, Present.KIND? kind, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/present_logs", ApiCommon.CreateParam(
				"page", page,
				"kind", kind
			), cb);
	}

	/// <summary>
	/// kind_for_refresh goes out under the key "kind" and currentPage under "current_page", the
	/// same keys AcceptPresents uses; both may be null.
	/// </summary>
	public static Coroutine<Data> AcceptPresent(int present_id, Present.KIND? kind_for_refresh, int? currentPage = null, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/accept_present", ApiCommon.CreateParam(
				"present_id", present_id,
				"kind", kind_for_refresh,
				"current_page", currentPage
			), cb);
	}

	public static Coroutine<Data> AcceptPresents(Present.KIND? kind_for_refresh, int? currentPage = null, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/accept_presents", ApiCommon.CreateParam(
				"kind", kind_for_refresh,
				"current_page", currentPage
			), cb);
	}

	/// <summary>
	/// Sends three separate deck cost values, one each for cards, beasts and skills, under their
	/// own keys.
	/// </summary>
	public static Coroutine<Data> CostUp(int card_deck_cost, int beast_deck_cost, int skill_deck_cost, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/cost_up", ApiCommon.CreateParam(
				"card_deck_cost", card_deck_cost,
				"beast_deck_cost", beast_deck_cost,
				"skill_deck_cost", skill_deck_cost
			), cb);
	}

	/// <summary>
	/// Unlike CostUp, this takes no cost values and uses the overload with no parameter set.
	/// </summary>
	public static Coroutine<Data> RecommendedCostUp(WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/recommended_cost_up", cb);
	}

	public static Coroutine<Data> Requests(int page, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/requests", ApiCommon.CreateParam(
				"page", page
			), cb);
	}

	/// <summary>
	/// Identifies the request by guild_id alone; no user id is sent.
	/// </summary>
	public static Coroutine<Data> DestroyRequest(int guild_id, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/destroy_request", ApiCommon.CreateParam(
				"guild_id", guild_id
			), cb);
	}

	/// <summary>
	/// Both ids are nullable and go out unchanged, with the free text under "text".
	/// </summary>
	public static Coroutine<Data> RegisterSearch(
		int? needed_users_count_id,
		int? mood_id,
		string text,
		WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/register_search", ApiCommon.CreateParam(
				"needed_users_count_id", needed_users_count_id,
				"mood_id", mood_id,
				"text", text
			), cb);
	}

	public static Coroutine<Data> Favs(WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/favs", cb);
	}

	public static Coroutine<Data> UpdateCaption(string caption, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/update_caption", ApiCommon.CreateParam(
				"caption", caption
			), cb);
	}

	public static Coroutine<Data> UpdateUserTitle(int user_title_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/update_user_title", ApiCommon.CreateParam(
				"user_title_id", user_title_id
			), cb, onError);
	}

	/// <summary>
	/// The int argument is sent under the key "type", not "deck_open_type".
	/// </summary>
	public static Coroutine<Data> UpdateDeckOpenType(int deck_open_type, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/update_deck_open_type", ApiCommon.CreateParam(
				"type", deck_open_type
			), cb, onError);
	}

	/// <summary>
	/// Sends a device token and a registration id with an integer device_type, all three together
	/// in one post.
	/// </summary>
	public static Coroutine<Data> UpdatePushInfo(string device_token, string registration_id, int device_type, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/update_push_info", ApiCommon.CreateParam(
				"device_token", device_token,
				"registration_id", registration_id,
				"device_type", device_type
			), cb);
	}

	/// <summary>
	/// Uses the parameterless overload with HIGH priority and passes onError through.
	/// </summary>
	public static Coroutine<Data> SetAdult(WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/set_adult", cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.HIGH);
	}
	
	public static Coroutine<Data> RecoverStamina(WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/recover_stamina", cb, onError);
	}

	/// <summary>
	/// Posts to "my/hide_search" with an empty parameter set and passes no callbacks, so the
	/// returned coroutine is the only handle on the result.
	/// </summary>
	public static Coroutine<Data> DeleteRegistMySelf()
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("my/hide_search", ApiCommon.CreateParam());
	}
}
