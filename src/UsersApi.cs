/*
 * Wraps account setup, tutorial, social, blocking, potential-point and Twitter endpoints as static
 * calls into the WhNetworkApiManager singleton, each returning the Coroutine<Data> the manager
 * gives back. Every method here accepts an optional success callback and onError and forwards
 * both. Setup and tutorial calls use paths under init, the rest under users. Single-target calls
 * send one id, while the All variants send a List<int> under a plural key in one request, so
 * callers choose the method by how many users they address.
 */
using UnityEngine;
using System.Collections.Generic;

public class UsersApi {
	/// <summary>
	/// Guild is 0 and Fresh is 1.
	/// </summary>
	public enum SickKind {
		Guild = 0,
		Fresh = 1
	}

	/// <summary>
	/// The OS value is cast to int before sending, so the numeric value of osType goes under the
	/// key os.
	/// </summary>
	public static Coroutine<Data> TutorialStart(User.OS osType,
	                                            WhCallBack.WhNetworkAPICallback cb = null,
	                                            WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("init/tutorial_start", ApiCommon.CreateParam(
				"os", (int)osType)
				       ,cb, onError);
	}

	/// <summary>
	/// invite_code defaults to the empty string and is always handed to CreateParam beside label,
	/// so omitting it still passes that key.
	/// </summary>
	public static Coroutine<Data> RegisterUser(string label, string invite_code = "",
	                                           WhCallBack.WhNetworkAPICallback cb = null,
	                                           WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("init/register_user_label_and_invite_code", ApiCommon.CreateParam(
				"label", label,
				"invite_code", invite_code)
				       ,cb, onError);
	} 

	/// <summary>
	/// FinishTutorial, FinishTutorial2 and SettingForTutorialFinish use the PostApiConnect overload
	/// that takes no parameter table, so they pass no payload from this side and differ only by
	/// path.
	/// </summary>
	public static Coroutine<Data> FinishTutorial(
                                                WhCallBack.WhNetworkAPICallback cb = null,
	                                            WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("init/finish_tutorial", cb, onError);
	}

	public static Coroutine<Data> FinishTutorial2(
		WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null
		) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("init/finish_tutorial2", cb, onError);
	}

	public static Coroutine<Data> SettingForTutorialFinish(
		WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null
		) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("init/setting_for_tutorial_finish", cb, onError);
	}

	/// <summary>
	/// The invite_code argument is sent under the key id, not under invite_code as in RegisterUser.
	/// </summary>
	public static Coroutine<Data> Find(string invite_code,
	                                   WhCallBack.WhNetworkAPICallback cb = null,
	                                   WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/find", ApiCommon.CreateParam(
				"id", invite_code
				)
				       ,cb, onError);
	}

    /// <summary>
    /// UsedDeck, like TrySearch, Show, Hello, Cheer, Fav, DestroyFav and UserSummary below, sends a
    /// single user_id and differs from them only by path.
    /// </summary>
    public static Coroutine<Data> UsedDeck(int user_id,
                                       WhCallBack.WhNetworkAPICallback cb = null,
                                       WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/used_deck", ApiCommon.CreateParam(
				"user_id", user_id
				)
				       ,cb, onError);
    }
    public static Coroutine<Data> TrySearch(int user_id,
                                       WhCallBack.WhNetworkAPICallback cb = null,
                                       WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/try_search", ApiCommon.CreateParam(
				"user_id", user_id
				)
				       ,cb, onError);
    }


	/// <summary>
	/// kind is a plain int here, not an enum, so the caller supplies the numeric value directly; no
	/// range check is made before sending.
	/// </summary>
	public static Coroutine<Data> DestroyNews(int kind, 
		WhCallBack.WhNetworkAPICallback cb = null,
		WhCallBack.WhNetworkAPIErrorCallback onError = null
		) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/destroy_news",
			               ApiCommon.CreateParam("kind", kind)
			               ,cb, onError);
	}


	public static Coroutine<Data> Show(int user_id,
	                                   WhCallBack.WhNetworkAPICallback cb = null,
	                                   WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/show", ApiCommon.CreateParam(
				"user_id", user_id
				)
				       ,cb, onError);
	} 

	public static Coroutine<Data> Hello(int user_id,
	                                    WhCallBack.WhNetworkAPICallback cb = null,
	                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/hello", ApiCommon.CreateParam(
				"user_id", user_id
				)
				       ,cb, onError);
	} 

	/// <summary>
	/// The whole list goes to CreateParam as one value under user_ids; how it is serialized, and
	/// what an empty list yields, is left to CreateParam.
	/// </summary>
	public static Coroutine<Data> HelloAll(List<int> user_ids,
	                                       WhCallBack.WhNetworkAPICallback cb = null,
	                                       WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/hello_all", ApiCommon.CreateParam(
				"user_ids", user_ids
				)
				       ,cb, onError);
	} 

	public static Coroutine<Data> Cheer(int user_id,
	                                    WhCallBack.WhNetworkAPICallback cb = null,
	                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/cheer", ApiCommon.CreateParam(
				"user_id", user_id
				)
				       ,cb, onError);
	} 

	/// <summary>
	/// Sends every id in user_ids in one request rather than one Cheer call per user.
	/// </summary>
	public static Coroutine<Data> CheerAll(List<int> user_ids,
	                                       WhCallBack.WhNetworkAPICallback cb = null,
	                                       WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/cheer_all", ApiCommon.CreateParam(
				"user_ids", user_ids
				)
				       ,cb, onError);
	} 

	/// <summary>
	/// Takes no target and sends an empty CreateParam().
	/// </summary>
	public static Coroutine<Data> MyCheersCountToday(
	                                    WhCallBack.WhNetworkAPICallback cb = null,
	                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/my_cheers_count_today", ApiCommon.CreateParam()
				       ,cb, onError);
	}

	/// <summary>
	/// to_user_id and text are passed as given; text is not trimmed or length-checked here.
	/// </summary>
	public static Coroutine<Data> PostMessage(int to_user_id, string text,
	                                    WhCallBack.WhNetworkAPICallback cb = null,
	                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/post_message", ApiCommon.CreateParam(
				"to_user_id", to_user_id, "text", text
				)
				       ,cb, onError);
	} 

	/// <summary>
	/// The same text goes to every id in to_user_ids within one request rather than one PostMessage
	/// per user.
	/// </summary>
	public static Coroutine<Data> PostMessageAll(List<int> to_user_ids, string text,
	                                       WhCallBack.WhNetworkAPICallback cb = null,
	                                       WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/post_message_all", ApiCommon.CreateParam(
				"to_user_ids", to_user_ids, "text", text
				)
				       ,cb, onError);
	} 

	public static Coroutine<Data> Fav(int user_id,
	                                    WhCallBack.WhNetworkAPICallback cb = null,
	                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/fav", ApiCommon.CreateParam(
				"user_id", user_id
				)
				       ,cb, onError);
	} 

    /// <summary>
    /// BlockUser, BlockMe and UnblockUser key their single id as target_user_id, matching Expel in
    /// MyGuildsApi, while Fav and DestroyFav use user_id.
    /// </summary>
    public static Coroutine<Data> BlockUser(int target_user_id,
                                        WhCallBack.WhNetworkAPICallback cb = null,
                                        WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
            PostApiConnect("users/block_user", ApiCommon.CreateParam(
            "target_user_id", target_user_id
            )
                       ,cb, onError);
    } 

    public static Coroutine<Data> BlockMe(int target_user_id,
                                        WhCallBack.WhNetworkAPICallback cb = null,
                                        WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
            PostApiConnect("users/block_me", ApiCommon.CreateParam(
            "target_user_id", target_user_id
            )
                       ,cb, onError);
    } 

    /// <summary>
    /// Sends an empty parameter table, so it takes no target id.
    /// </summary>
    public static Coroutine<Data> MyBlocks(
                                        WhCallBack.WhNetworkAPICallback cb = null,
                                        WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
            PostApiConnect("users/my_blocks", ApiCommon.CreateParam()
                       , cb, onError);
    } 

    public static Coroutine<Data> UnblockUser(int target_user_id,
                                        WhCallBack.WhNetworkAPICallback cb = null,
                                        WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
            PostApiConnect("users/unblock_user", ApiCommon.CreateParam(
            "target_user_id", target_user_id
            )
                       , cb, onError);
    } 

	public static Coroutine<Data> DestroyFav(int user_id,
	                                  WhCallBack.WhNetworkAPICallback cb = null,
	                                  WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/destroy_fav", ApiCommon.CreateParam(
				"user_id", user_id
				)
				       ,cb, onError);
	}

	/// <summary>
	/// kind is passed as the SickKind value itself, not cast to int as TutorialStart does, so Guild
	/// and Fresh reach CreateParam as enum values whose numbers are 0 and 1.
	/// </summary>
	public static Coroutine<Data> Sicks(SickKind kind,
	                                  WhCallBack.WhNetworkAPICallback cb = null,
	                                  WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/sicks", ApiCommon.CreateParam(
				"kind", kind
				)
				       ,cb, onError);
	}

	public static Coroutine<Data> UserSummary(int user_id,
	                                          WhCallBack.WhNetworkAPICallback cb = null,
	                                          WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/user_summary", ApiCommon.CreateParam(
				"user_id", user_id
				)
				       ,cb, onError);
	} 

    /// <summary>
    /// page comes first in the signature but second in the parameter list after user_id, so
    /// positional callers pass page first even though the payload lists user_id first.
    /// </summary>
    public static Coroutine<Data> UserMessages(int page, int user_id,
                                               WhCallBack.WhNetworkAPICallback cb = null,
	                                            WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/user_messages", ApiCommon.CreateParam(
				"user_id", user_id, "page", page)
				       ,cb, onError);
	}

	/// <summary>
	/// message_ids is passed as one List&lt;int&gt; under a single key, so several ids for the same
	/// user_id go in one request.
	/// </summary>
	public static Coroutine<Data> DestroyMessages(int user_id, List<int> message_ids,
                                               WhCallBack.WhNetworkAPICallback cb = null,
	                                            WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/destroy_messages", ApiCommon.CreateParam(
				"user_id", user_id, "message_ids", message_ids)
				       ,cb, onError);
	}

    #region Potential
    /// <summary>
    /// point is sent as given together with user_potential_id; no sign or range check happens here.
    /// </summary>
    public static Coroutine<Data> AddPotentialPoint(int user_potential_id, int point,
                                               WhCallBack.WhNetworkAPICallback cb = null,
	                                            WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/add_potential_point", ApiCommon.CreateParam(
				"user_potential_id", user_potential_id, "point", point)
				       ,cb, onError);
    }
    
    /// <summary>
    /// RecoverApByPower and ResetPotentialPoint send empty parameter tables, so neither names a
    /// potential or an amount.
    /// </summary>
    public static Coroutine<Data> RecoverApByPower(
                                               WhCallBack.WhNetworkAPICallback cb = null,
	                                           WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/recover_ap_by_power", ApiCommon.CreateParam()
				       ,cb, onError);
    }

    public static Coroutine<Data> ResetPotentialPoint(
                                               WhCallBack.WhNetworkAPICallback cb = null,
	                                           WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/reset_potential_point", ApiCommon.CreateParam()
				       , cb, onError);
    }

    #endregion

    #region Twitter連携
    /// <summary>
    /// GetPinCodeURL sends nothing, RegisterPinCodeForTwitter sends pinCode under pin_code, and
    /// PostToTwitter sends its text under tweet_message; each forwards cb and onError.
    /// </summary>
    public static Coroutine<Data> GetPinCodeURL(
                                               WhCallBack.WhNetworkAPICallback cb = null,
	                                           WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/get_pin_code_url", ApiCommon.CreateParam()
				       ,cb, onError);
    }
    
    public static Coroutine<Data> RegisterPinCodeForTwitter(string pinCode,
                                               WhCallBack.WhNetworkAPICallback cb = null,
	                                           WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/register_pin_code_for_twitter", ApiCommon.CreateParam(
                "pin_code", pinCode
                )
				       ,cb, onError);
    }

    /// <summary>
    /// tweetMessage is passed unchanged under tweet_message, with no length check here.
    /// </summary>
    public static Coroutine<Data> PostToTwitter(string tweetMessage,
                                               WhCallBack.WhNetworkAPICallback cb = null,
	                                           WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
	   return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("users/post_to_twitter", ApiCommon.CreateParam(
                "tweet_message", tweetMessage
                )
				       ,cb, onError);
    }
    #endregion
}
