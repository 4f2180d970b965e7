/*
 * Static wrappers for guild endpoints under "guilds/". Each method posts its arguments as
 * name/value pairs through ApiCommon.CreateParam to the WhNetworkApiManager singleton and returns
 * the resulting Coroutine<Data>. None of them passes a priority. Only UpdateLabel, JoinForTutorial
 * and RecommendedGuild accept an error callback; the rest forward just the success callback. No
 * state is kept between calls.
 */
using UnityEngine;
using JsonFx.Json;

public class GuildsApi
{
	/// <summary>
	/// guild_id is nullable and goes to CreateParam unchanged, null included.
	/// </summary>
	public static Coroutine<Data> Show(int? guild_id, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/show", ApiCommon.CreateParam(
				"guild_id", guild_id
			), cb);
	}

	public static Coroutine<Data> UpdateTactics(string text, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/update_tactics", ApiCommon.CreateParam(
				"text", text
			), cb);
	}

	public static Coroutine<Data> UpdateLabel(string text, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/update_label", ApiCommon.CreateParam(
				"text", text
			), cb, onError);
	}

	/// <summary>
	/// rookie, auto_approval and grade are plain ints in adjacent positions, so a caller that swaps
	/// them still compiles. The pairs are written in a different order from the parameters, and
	/// each value is tied to its server key by the literal beside it, not by position. limit
	/// defaults to 5.
	/// </summary>
	public static Coroutine<Data> SearchGuilds(
		int page,
		int rookie,
		int auto_approval,
		int grade,
		int? needed_level_id,
		int? first_mood_id,
		int? second_mood_id,
		int guild_search_order_id,
		WhCallBack.WhNetworkAPICallback cb = null,
		int limit = 5)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/search_guilds", ApiCommon.CreateParam(
				"page", page,
				"rookie", rookie,
				"needed_level_id", needed_level_id,
				"first_mood_id", first_mood_id,
				"second_mood_id", second_mood_id,
				"guild_search_order_id", guild_search_order_id,
				"grade", grade,
				"auto_approval", auto_approval,
				"limit", limit
			), cb);
	}

	/// <summary>
	/// The three filter ids are nullable and are forwarded unchanged. The sort order id is
	/// required, and limit defaults to 5, as in SearchGuilds.
	/// </summary>
	public static Coroutine<Data> SearchUsers(
		int page,
		int? needed_users_count_id,
		int? mood_id,
		int? needed_level_id,
		int user_search_order_id,
		WhCallBack.WhNetworkAPICallback cb = null,
		int limit = 5)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/search_users", ApiCommon.CreateParam(
				"page", page,
				"needed_users_count_id", needed_users_count_id,
				"mood_id", mood_id,
				"needed_level_id", needed_level_id,
				"user_search_order_id", user_search_order_id,
				"limit", limit
			), cb);
	}

	/// <summary>
	/// target_user_id may be null. Join and RefuseRequest both send a guild id and a target user
	/// under the same two keys.
	/// </summary>
	public static Coroutine<Data> Join(int guild_id, int? target_user_id, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/join", ApiCommon.CreateParam(
				"guild_id", guild_id,
				"target_user_id", target_user_id
			), cb);
	}

	public static Coroutine<Data> JoinForTutorial(int guild_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/join_for_tutorial", ApiCommon.CreateParam(
				"guild_id", guild_id
			), cb, onError);
	}

	public static Coroutine<Data> RefuseRequest(int guild_id, int target_user_id, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/refuse_request", ApiCommon.CreateParam(
				"guild_id", guild_id,
				"target_user_id", target_user_id
			), cb);
	}
	
	public static Coroutine<Data> RecommendedGuild(int page, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/recommended_guild", ApiCommon.CreateParam(
				"page", page
			), cb, onError);
	}
	
	public static Coroutine<Data> Scouted(int page, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/scouted", ApiCommon.CreateParam(
				"page", page
			), cb);
	}
	
	public static Coroutine<Data> DenyScout(int guild_id, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/deny_scout", ApiCommon.CreateParam(
				"guild_id", guild_id
			), cb);
	}
	
	/// <summary>
	/// guild_id comes first in the signature but second in the pairs; only the key literal decides
	/// which server field receives each value.
	/// </summary>
	public static Coroutine<Data> Histories(int guild_id, int page, WhCallBack.WhNetworkAPICallback cb = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guilds/histories", ApiCommon.CreateParam(
				"page", page,
				"guild_id", guild_id
			), cb);
	}
}
