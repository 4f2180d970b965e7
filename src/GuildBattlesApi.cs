/*
 * Static wrappers for the guild battle endpoints. Each method gets the WhNetworkApiManager
 * singleton, posts to a fixed "guild_battles/..." or "debug/..." path with parameters built by
 * ApiCommon.CreateParam, and returns the Coroutine<Data> that PostApiConnect gives back. The
 * callers' success and error callbacks pass straight through, and every post uses
 * API_PRIORITY_TYPE.LOW. One endpoint path can serve several methods, which differ only in the
 * "kind" value they send. The class holds no state, and the one method that does not post requests
 * an asset bundle instead.
 */
using UnityEngine;
using JsonFx.Json;

public class GuildBattlesApi
{
	/// <summary>
	/// Builds the bundle path from the skill's effect name and passes skill.Version with it to
	/// RequestAssetBundle, so a skill whose GetSkillEffectName returns "fire" is requested as
	/// "skill/fire". Both members are read from skill, so it must not be null.
	/// </summary>
	public static Coroutine<AssetBundleOrError> GetSKillEffectAssetBundle(Skill skill)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle(
			string.Format("skill/{0}", skill.GetSkillEffectName()),
			skill.Version
		);
	}

	/// <summary>
	/// Match, Init, RecoverApBattle and RecoverApDaily use the PostApiConnect overload that takes
	/// no parameter argument. Checked, TurnActive, Users and Ally instead pass an empty
	/// CreateParam().
	/// </summary>
	public static Coroutine<Data> Match(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/match", cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> Init(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/init", cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	/// <summary>
	/// Shares the "guild_battles/action" path with ActionHeart. Here "kind" carries the Skill.KIND
	/// enum value and "skill_id" names the skill, whereas ActionHeart sends the literal "heart"
	/// with a "heart_id".
	/// </summary>
	public static Coroutine<Data> Action(Skill.KIND kind, int skill_id, WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/action", ApiCommon.CreateParam(
				"kind", kind,
				"skill_id", skill_id
			), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	/// <summary>
	/// Same path as Action, but kind is the fixed string "heart" rather than a Skill.KIND, and no
	/// skill_id is sent.
	/// </summary>
	public static Coroutine<Data> ActionHeart(int heart_id, WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/action", ApiCommon.CreateParam(
				"kind", "heart",
				"heart_id", heart_id
			), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> Cheer(int user_id, WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/cheer", ApiCommon.CreateParam(
				"user_id", user_id
			), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> Checked(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/checked", ApiCommon.CreateParam(), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> RecoverApBattle(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/recover_ap_battle", cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> RecoverApDaily(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/recover_ap_daily", cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> TurnActive(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/turn_active", ApiCommon.CreateParam(), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> Users(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/users", ApiCommon.CreateParam(), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> Ally(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/ally", ApiCommon.CreateParam(), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	/// <summary>
	/// Pages through the logs of one battle: page selects the page and rows sets its size, ten by
	/// default, and all three go out as integers.
	/// </summary>
	public static Coroutine<Data> Logs(int guild_battle_id, int page, int rows = 10,
		WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("guild_battles/logs", ApiCommon.CreateParam(
				"guild_battle_id", guild_battle_id,
				"page", page,
				"rows", rows
			), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	/// <summary>
	/// The three ...ForGuildBattleEventKing methods mirror Action and ActionHeart against
	/// "guild_battles/action_king". This one sends the Skill.KIND and skill_id,
	/// ActionHeartForGuildBattleEventKing sends "heart" with a heart_id, and
	/// ActionSpecialForGuildBattleEventKing sends only kind "special".
	/// </summary>
	public static Coroutine<Data> ActionForGuildBattleEventKing(Skill.KIND kind, int skill_id,
    		WhCallBack.WhNetworkAPICallback cb = null,
    		WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("guild_battles/action_king", ApiCommon.CreateParam(
                "kind", kind,
                "skill_id", skill_id
            ), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
    }

    public static Coroutine<Data> ActionHeartForGuildBattleEventKing(int heart_id,
    		WhCallBack.WhNetworkAPICallback cb = null,
    		WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("guild_battles/action_king", ApiCommon.CreateParam(
                "kind", "heart",
                "heart_id", heart_id
            ), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
    }

    /// <summary>
    /// Sends only kind "special", with no skill id or heart id alongside it.
    /// </summary>
    public static Coroutine<Data> ActionSpecialForGuildBattleEventKing(
    		WhCallBack.WhNetworkAPICallback cb = null,
    		WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("guild_battles/action_king", ApiCommon.CreateParam(
                "kind", "special"
            ), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
    }
    
    /// <summary>
    /// ApRegain and RequestPublish post under the "debug/" prefix rather than "guild_battles/",
    /// each with an empty parameter set and LOW priority.
    /// </summary>
    public static Coroutine<Data> ApRegain(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("debug/ap_regain", ApiCommon.CreateParam(), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}

	public static Coroutine<Data> RequestPublish(WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
			.PostApiConnect("debug/publish", ApiCommon.CreateParam(), cb, onError, WhNetworkApiManager.API_PRIORITY_TYPE.LOW);
	}
}
