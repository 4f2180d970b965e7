/*
 * Wraps guild-related server endpoints as static calls that fetch the WhNetworkApiManager
 * singleton and hand PostApiConnect a path under my_guilds, a parameter table built by
 * ApiCommon.CreateParam from alternating key and value arguments, and the caller's callbacks. The
 * class keeps no fields, so calls share no state here, and each returns the manager's
 * Coroutine<Data> so callers can yield on it. Sub differs: it goes through the PubSubManager
 * singleton's GetApiConnect with a path built from the guild_secret argument.
 */
using UnityEngine;

public class MyGuildsApi {
	/// <summary>
	/// want_back and number are sent under keys of the same names; cb defaults to null, so a caller
	/// that only yields on the returned coroutine can omit it.
	/// </summary>
	public static Coroutine<Data> RegisterWantBack(bool want_back, int number,
	                                               WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/register_want_back", ApiCommon.CreateParam(
				"want_back", want_back, "number", number)
			,cb);
	}
	/// <summary>
	/// Carries the same payload as RegisterWantBack plus an at value, which goes first in the
	/// parameter list and is sent as given with no range check here.
	/// </summary>
	public static Coroutine<Data> RegisterDailyWantBack(int at, bool want_back, int number,
	                                               WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/register_daily_want_back", ApiCommon.CreateParam(
				"at", at, "want_back", want_back, "number", number)
			,cb);
	}
	/// <summary>
	/// The apeeal argument is sent under the key appeal, so key and parameter names differ; the six
	/// values go out in the order rookie, appeal, grade_id, needed_level_id, first_mood_id,
	/// second_mood_id.
	/// </summary>
	public static Coroutine<Data> RegisterGuild(bool rookie, string apeeal,
	                                            int grade_id, int needed_level_id,
	                                            int first_mood_id, int second_mood_id,
	                                            WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/register_guild", ApiCommon.CreateParam(
				"rookie", rookie, "appeal", apeeal,
				"grade_id", grade_id, "needed_level_id", needed_level_id,
				"first_mood_id", first_mood_id, "second_mood_id", second_mood_id)
			       ,cb);
	}

	public static Coroutine<Data> Scout(int user_id,
	                                    WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/scout", ApiCommon.CreateParam(
				"user_id", user_id)
			       ,cb);
	}
	public static Coroutine<Data> Standup(string label,
	                                    WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/standup", ApiCommon.CreateParam(
				"label", label)
				       ,cb);
	}
	/// <summary>
	/// Unlike Scout and PassLeader, which send their id under user_id, this sends it under
	/// target_user_id.
	/// </summary>
	public static Coroutine<Data> Expel(int target_user_id,
	                                    WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/expel", ApiCommon.CreateParam(
				"target_user_id", target_user_id)
				       ,cb);
	}
	public static Coroutine<Data> PassLeader(int user_id,
	                                         WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/pass_leader", ApiCommon.CreateParam(
				"user_id", user_id)
				       ,cb);
	}
	public static Coroutine<Data> UpdateApproval(bool auto_approval,
	                                         WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/update_approval", ApiCommon.CreateParam(
				"auto_approval", auto_approval)
				       ,cb);
	}
	public static Coroutine<Data> UpdateGuildTrophy(int guild_trophy_id,
	                                             WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/update_guild_trophy",
			               ApiCommon.CreateParam("guild_trophy_id", guild_trophy_id),cb);
	}
	/// <summary>
	/// AttachPosition and DetachPosition are the only calls in this class that also accept onError,
	/// which is forwarded as the fifth argument to PostApiConnect; both send user_id and
	/// guild_position_id and differ only in path.
	/// </summary>
	public static Coroutine<Data> AttachPosition(int user_id, int guild_position_id,
	                                             WhCallBack.WhNetworkAPICallback cb = null,
	                                             WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/attach_position",
			               ApiCommon.CreateParam("user_id", user_id,
			                                     "guild_position_id", guild_position_id)
			               ,cb, onError);
	}
	public static Coroutine<Data> DetachPosition(int user_id, int guild_position_id,
	                                             WhCallBack.WhNetworkAPICallback cb = null,
	                                             WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("my_guilds/detach_position",
			               ApiCommon.CreateParam("user_id", user_id,
			                                     "guild_position_id", guild_position_id)
			               ,cb, onError);
	}
	/// <summary>
	/// rows defaults to 10, so Histories(2, guildId) asks for page 2 with rows 10; guild_id is
	/// always passed in by the caller, not read from any stored value.
	/// </summary>
	public static Coroutine<Data> Histories(int page, int guild_id, int rows = 10,
	                                        WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.
			Instance.PostApiConnect("my_guilds/histories",
			                        ApiCommon.CreateParam("page", page, 
			                                              "guild_id", guild_id, 
			                                              "rows", rows), cb);
	}

	/// <summary>
	/// Takes no arguments and passes an empty CreateParam() with a null callback to
	/// my_guilds/hide_guild, so the returned coroutine is the caller's only handle on the request.
	/// </summary>
	public static Coroutine<Data> DeleteRegistMyGuild(								   
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.
			Instance.PostApiConnect("my_guilds/hide_guild",
			                        ApiCommon.CreateParam(), null);
	}
	/// <summary>
	/// Only the page number is sent; there is no rows argument here as in Histories.
	/// </summary>
	public static Coroutine<Data> Requests(int page,
	                                       WhCallBack.WhNetworkAPICallback cb = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.
			Instance.PostApiConnect("my_guilds/requests",
			                        ApiCommon.CreateParam("page", page), cb);
	}

	/// <summary>
	/// stamp_id has no default but is nullable, and offset and limit default to null; all three go
	/// to CreateParam unchanged, so how a null value is sent depends on CreateParam.
	/// </summary>
	public static Coroutine<Data> Message(string text, int? stamp_id, int? offset = null, int? limit = null,  WhCallBack.WhNetworkAPICallback cb = null) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.
			Instance.PostApiConnect("my_guilds/message",
			                        ApiCommon.CreateParam("text", text, 
			                                              "stamp_id", stamp_id, 
			                                              "offset", offset, 
			                                              "limit", limit), cb);
	}
	
	/// <summary>
	/// Both paging values are nullable but have no defaults, so callers must pass them, even as
	/// null.
	/// </summary>
	public static Coroutine<Data> GuildMessages(int? offset, int? limit, WhCallBack.WhNetworkAPICallback cb = null) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.
			Instance.PostApiConnect("my_guilds/guild_messages",
			                        ApiCommon.CreateParam("offset", offset,
			                                              "limit", limit), cb);
	}
	
	/// <summary>
	/// The path is built by plain concatenation, so guild_secret "g1" yields sub/g1; cb is
	/// forwarded with a null second callback and 0.
	/// </summary>
	public static Coroutine<Data> Sub(string guild_secret, WhCallBack.WhNetworkAPICallback cb = null) {
		return WhSingletonMonoBehaviour<PubSubManager>.
			Instance.GetApiConnect("sub" + "/" + guild_secret,
			                       cb, null, 0);
	}
}
